// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUISkin, GUIStyle): nothing is drawn, so no GUI
// button is ever pressed.
namespace UnityEngine
{
    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public float fixedWidth;
        public GUIStyleState normal = new GUIStyleState();
    }

    public class GUISkin
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle verticalScrollbar = new GUIStyle();
        public GUIStyle verticalScrollbarThumb = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin { get; private set; } = new GUISkin();

        public static bool Button(Rect position, string text) => false;

        internal static void ResetStandIn() => skin = new GUISkin();
    }

    public static class GUILayout
    {
        public static void BeginArea(Rect screenRect, string text, string style)
        {
        }

        /// <summary>
        /// Returns the position unchanged; Unity returns it as moved by the user's scrolling.
        /// </summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition) => scrollPosition;

        public static void Label(string text)
        {
        }

        public static void EndScrollView()
        {
        }

        public static void EndArea()
        {
        }
    }
}
