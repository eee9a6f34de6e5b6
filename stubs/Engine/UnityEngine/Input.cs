// Stand-in for the Unity engine: the device's input, fed by the host's typed commands. A key
// pressed with Press is down for the next frame; the pointer position is the last one given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
        LeftShift = 304, LeftControl = 306, Mouse0 = 323, Mouse1 = 324
    }

    public static class Input
    {
        static HashSet<KeyCode> s_Pending = new HashSet<KeyCode>(), s_Down = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static bool multiTouchEnabled { get; set; }
        public static int touchCount => 0;

        /// <summary>Presses a key: it reads as down (and held) during the next frame.</summary>
        public static void Press(KeyCode key) { lock (s_Pending) s_Pending.Add(key); }
        internal static void NextFrame()
        {
            lock (s_Pending) { s_Down = s_Pending; s_Pending = new HashSet<KeyCode>(); }
        }
        public static bool GetKeyDown(KeyCode key) => s_Down.Contains(key);
        /// <summary>
        /// Same set as GetKeyDown, so a pressed key reads as held for exactly one frame; in Unity
        /// GetKey stays true on every frame the key is held, while GetKeyDown is true only on the
        /// first.
        /// </summary>
        public static bool GetKey(KeyCode key) => s_Down.Contains(key);
        /// <summary>
        /// These always read false here, as no key release or mouse button is ever fed in, unlike
        /// Unity, which reads the device.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;
        public static bool GetMouseButtonDown(int b) => false;
        public static bool GetMouseButton(int b) => false;
        public static bool GetMouseButtonUp(int b) => false;
        /// <summary>
        /// Always 0 for any name; Unity throws an ArgumentException for an axis name that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string axis) => 0f;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static float dpi => 96f;
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; }
    }

    public static class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }

    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    /// <summary>Maps screen to world 1:1: a screen point is a world point (z kept).</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic = true;
        public float fieldOfView = 60f;
        public float depth;
        public int cullingMask = -1;
        public Color backgroundColor;
        public CameraClearFlags clearFlags;
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefaultTagged();
        public Vector3 ScreenToWorldPoint(Vector3 p) => p;
        public Vector3 WorldToScreenPoint(Vector3 p) => p;
        public Vector3 ViewportToWorldPoint(Vector3 p) => new Vector3(p.x * Screen.width, p.y * Screen.height, p.z);
        public Vector3 WorldToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
        public Vector3 ScreenToViewportPoint(Vector3 p) => WorldToViewportPoint(p);
    }

    static class CameraExtensions
    {
        public static Camera FirstOrDefaultTagged(this Camera[] cams)
        {
            foreach (Camera c in cams) if (c.CompareTag("MainCamera")) return c;
            return null;
        }
    }
}
