// Stand-in for the Unity engine: assets and Resources. A TextAsset is read from a file under the
// "Resources" folder beside the program; any other asset (Sprite, AudioClip, ScriptableObject, a
// prefab component) loads as a blank placeholder named by its path. No art, no sound.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object { public int width, height; }
    public class Texture2D : Texture
    {
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }
    public class AudioClip : Object { public float length; }
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; }
        public void RecalculateNormals() { }
        public void RecalculateBounds() { }
        public void MarkDynamic() { }
    }
    public class Material : Object
    {
        public Color color = Color.white;
        public Shader shader;
        public Material() { }
        public Material(Shader s) { shader = s; }
        public Material(Material m) { color = m.color; shader = m.shader; }
        public void SetFloat(string n, float v) { }
        public void SetColor(string n, Color c) { if (n == "_Color") color = c; }
    }
    /// <summary>
    /// Any name gives a new shader here, whereas Unity's Shader.Find gives null for a shader it
    /// cannot find.
    /// </summary>
    public class Shader : Object { public static Shader Find(string name) => new Shader { name = name }; }
    public class Font : Object { }

    public class TextAsset : Object
    {
        public TextAsset() { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; } = "";
        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    public static class Resources
    {
        static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (s_Loaded.TryGetValue((path, type), out Object o) && o) return o;
            return s_Loaded[(path, type)] = Create(path, type);
        }

        static Object Create(string path, Type type)
        {
            string name = Path.GetFileName(path);
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string file = Directory.Exists(Path.GetDirectoryName(Path.Combine(Root, path)))
                    ? Directory.GetFiles(Path.GetDirectoryName(Path.Combine(Root, path)), name + ".*").FirstOrDefault()
                    : null;
                if (file != null) return new TextAsset(File.ReadAllText(file)) { name = name };
                // Only a missing TextAsset gives null; every other type falls through to a blank
                // placeholder, whereas Unity's Resources.Load gives null for any missing asset.
                if (type == typeof(TextAsset)) return null;
                type = typeof(Sprite);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                var go = new GameObject(name);
                Engine.MakeAsset(go);
                return go.AddComponent(type);
            }
            if (type == typeof(GameObject))
            {
                var go = new GameObject(name);
                Engine.MakeAsset(go);
                return go;
            }
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static Object[] LoadAll(string path, Type type)
        {
            string dir = Path.Combine(Root, path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).Select(f => Load(Path.Combine(path, Path.GetFileNameWithoutExtension(f)), type))
                .Where(o => o != null).ToArray();
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            // This completes at once, so isDone is already true when it returns, whereas Unity
            // finishes the load on a later frame.
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.Complete();
            return r;
        }

        public static void UnloadUnusedAssets() { }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }

    /// <summary>Silent: keeps what it was told (clip, volume, playing) and plays nothing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float spatialBlend;
        public float minDistance = 1f, maxDistance = 500f;
        public float time;
        [NonSerialized] bool m_Playing;
        /// <summary>The clips started with PlayOneShot, latest last.</summary>
        [NonSerialized] public readonly List<AudioClip> OneShots = new List<AudioClip>();
        /// <summary>
        /// isPlaying stays true until Stop or Pause, even after the clip would have ended; Unity
        /// turns it false when a non-looping clip ends.
        /// </summary>
        public bool isPlaying => m_Playing;
        public void Play() { m_Playing = true; }
        public void Play(ulong delay) { m_Playing = true; }
        public void PlayDelayed(float delay) { m_Playing = true; }
        public void Stop() { m_Playing = false; }
        public void Pause() { m_Playing = false; }
        public void UnPause() { m_Playing = true; }
        public void PlayOneShot(AudioClip c) { OneShots.Add(c); }
        public void PlayOneShot(AudioClip c, float volumeScale) { OneShots.Add(c); }
        /// <summary>
        /// This does nothing here, whereas Unity plays the clip at that position.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip c, Vector3 position) { }
    }
}
