// Stand-in for the Unity engine: Gizmos, the editor's scene-view drawing. There is no editor, so
// nothing is drawn and OnDrawGizmos is never called; the colour is kept.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
