// Stand-in for Unity's immediate-mode GUI: nothing is drawn; the labels of the last OnGUI pass are kept for reading.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyleState { public Color textColor; }
    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }
    public sealed class GUILayoutOption { }

    public static class GUI
    {
        /// <summary>The labels drawn in the current frame's OnGUI pass.</summary>
        public static readonly List<string> labels = new List<string>();
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static void Box(Rect position, string text) { }
    }

    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) => GUI.labels.Add(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.labels.Add(text);
        public static void BeginArea(Rect screenRect) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static GUILayoutOption Width(float width) => new GUILayoutOption();
        public static GUILayoutOption Height(float height) => new GUILayoutOption();
    }
}
