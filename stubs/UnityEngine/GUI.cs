// Stand-in for the Unity engine (not Unity's code): the immediate-mode GUI only records what it
// would draw, as lines of text the host can print.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIContent
    {
        internal readonly string m_Text;
        public GUIContent(string text) { m_Text = text; }
    }

    public class GUILayoutOption { }
    public class GUIStyle { }

    public static class GUI
    {
        internal static readonly List<string> mLines = new List<string>();
        public static Matrix4x4 matrix = Matrix4x4.identity;
        internal static void Reset() { mLines.Clear(); }
    }

    public static class GUILayout
    {
        /// <summary>Nothing is clicked here: the host feeds no GUI events.</summary>
        public static bool Button(GUIContent content, params GUILayoutOption[] options) { GUI.mLines.Add("[" + content.m_Text + "]"); return false; }
        public static void Label(string text, params GUILayoutOption[] options) { GUI.mLines.Add(text); }
        public static void Space(float pixels) { GUI.mLines.Add(string.Empty); }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            Vector3 pivot = pivotPoint;
            GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(scale.x, scale.y, 1))
                * Matrix4x4.TRS(-pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}
