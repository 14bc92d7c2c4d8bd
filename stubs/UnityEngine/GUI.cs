// Stand-in for the game engine's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUISkin, GUIContent):
// each pass draws into a list of items (labels, boxes, buttons, toggles, window titles) that the
// player prints, and a press queued on a button's or toggle's text is delivered in the next pass.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft }

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUILayoutOption
	{
		public float height;
	}

	public class GUIStyle
	{
		const float CHAR_WIDTH = 8, LINE_HEIGHT = 16, PADDING = 4;

		public TextAnchor alignment;
		public bool wordWrap = true;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { alignment = other.alignment; wordWrap = other.wordWrap; }

		// A fixed-width font: the longest line's width by the number of lines, plus the padding.
		public Vector2 CalcSize(GUIContent content)
		{
			string[] lines = content.text.Split('\n');
			int longest = 0;
			foreach (string line in lines) {
				longest = System.Math.Max(longest, line.TrimEnd('\r').Length);
			}
			return new Vector2(longest * CHAR_WIDTH + PADDING * 2, lines.Length * LINE_HEIGHT + PADDING * 2);
		}
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle window = new GUIStyle();
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);

		static List<string> items = new List<string>();
		static List<string> pressable = new List<string>(), lastPressable = new List<string>();
		static List<string> queued = new List<string>(), pressing = new List<string>();

		public static List<string> LastItems { get; private set; } = new List<string>();
		public static GUISkin skin { get; } = new GUISkin();

		// Called by the frame loop before the OnGUI pass: the presses queued so far take effect in it.
		public static void BeginPass()
		{
			items = new List<string>();
			pressable = new List<string>();
			pressing = queued;
			queued = new List<string>();
		}

		public static void EndPass()
		{
			LastItems = items;
			lastPressable = pressable;
		}

		// Queues a press of the button or toggle with this text in the last pass, for the next pass.
		public static bool Press(string text)
		{
			if (!lastPressable.Contains(text)) {
				return false;
			}
			queued.Add(text);
			return true;
		}

		public static void DragWindow() { }

		internal static void Add(string kind, string text)
		{
			items.Add(kind + ": " + text.Replace("\r", "").Replace("\n", " | "));
		}

		internal static bool Pressed(string text)
		{
			pressable.Add(text);
			return pressing.Remove(text);
		}
	}

	public static class GUILayout
	{
		public static GUILayoutOption Height(float height) => new GUILayoutOption { height = height };

		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }

		public static void Label(string text, params GUILayoutOption[] options) => GUI.Add("label", text);
		public static void Label(GUIContent content, GUIStyle style, params GUILayoutOption[] options) => GUI.Add("label", content.text);
		public static void Box(string text, GUIStyle style, params GUILayoutOption[] options) => GUI.Add("box", text);

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			GUI.Add("button", text);
			return GUI.Pressed(text);
		}

		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			value ^= GUI.Pressed(text);
			GUI.Add("toggle", text + (value ? " [on]" : " [off]"));
			return value;
		}

		// Nothing drags the bar here, so the value stays where the caller put it.
		public static float VerticalScrollbar(float value, float size, float topValue, float bottomValue, params GUILayoutOption[] options) => value;

		// Lays the window out at once: its title, then what its function draws.
		public static Rect Window(int id, Rect rect, GUI.WindowFunction func, string text, GUIStyle style, params GUILayoutOption[] options)
		{
			GUI.Add("window", text);
			func(id);
			return rect;
		}
	}
}
