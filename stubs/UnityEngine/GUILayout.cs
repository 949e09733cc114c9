// Stand-in for UnityEngine.GUILayout (immediate-mode GUI): draws nothing; Button and TextField answer what the host clicked or typed.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class GUILayout
    {
        static readonly List<string> clicks = new List<string>();
        static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        static string lastLabel;

        /// <summary>Host side: what the last frame's OnGUI drew: the buttons' labels, each field's label and text.</summary>
        public static readonly List<string> Buttons = new List<string>();
        public static readonly Dictionary<string, string> Fields = new Dictionary<string, string>();

        /// <summary>Host side: the next Button(label) returns true, once.</summary>
        public static void Click(string label) => clicks.Add(label);
        /// <summary>Host side: the next TextField drawn after Label(label) returns text, once.</summary>
        public static void Type(string label, string text) => typed[label] = text;

        /// <summary>Engine: before the frame's OnGUI calls.</summary>
        internal static void BeginFrame() { Buttons.Clear(); Fields.Clear(); }
        /// <summary>Engine: after them; a click or typing that nothing drew this frame is dropped.</summary>
        internal static void EndFrame() { clicks.Clear(); typed.Clear(); }

        public static bool Button(string text) { Buttons.Add(text); return clicks.Remove(text); }
        public static void Label(string text) => lastLabel = text;
        public static string TextField(string text) => Fields[lastLabel] = typed.Remove(lastLabel, out var t) ? t : text;
        public static void Space(float pixels) { }
    }
}
