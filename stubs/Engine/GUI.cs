// Stand-in for Unity's immediate-mode UnityEngine.GUI, GUIContent and Gizmos: nothing is drawn (OnGUI and
// gizmo messages are not sent); GUI.color is kept.
namespace UnityEngine
{
    public static class GUI
    {
        public static Color color { get; set; } = Color.white;

        public static void Box(Rect position, GUIContent content)
        {
        }

        public static void Label(Rect position, string text)
        {
        }
    }

    public class GUIContent
    {
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
