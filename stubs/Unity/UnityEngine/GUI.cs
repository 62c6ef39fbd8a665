// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin) and Gizmos: nothing is drawn; each control is recorded by caption, and a press or text the host queued for a caption is answered on the next frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		static GUISkin current;
		static int frame = -1, queuedAt = -1;
		static string lastLabel = "";
		static List<string> drawn = new List<string>();
		static Dictionary<string, int> counts = new Dictionary<string, int>();
		static Dictionary<string, string> queued = new Dictionary<string, string>();

		public static GUISkin skin
		{
			get { return current ?? (current = new GUISkin()); }
			set { current = value; }
		}

		// For the host: the controls drawn in the last frame, one line each ("kind caption"; a repeated caption gets #2, #3...).
		public static List<string> Controls
		{
			get { return frame == Time.frames ? new List<string>(drawn) : new List<string>(); }
		}

		// For the host: on the next frame, presses the button, toggle or grid entry with this caption, or types text (when not null) into the field after the label with this caption.
		public static void Queue(string caption, string text)
		{
			if (queuedAt != Time.frames)
				queued.Clear();
			queuedAt = Time.frames;
			queued[(text == null ? "" : "=") + caption.Trim()] = text ?? "";
		}

		// Records a control of this frame under its trimmed caption; returns what the host queued for it ("" for a press), or null.
		internal static string Draw(string kind, string caption, string value = null)
		{
			Begin();
			caption = (caption ?? "").Trim();
			if (kind == "label")
			{
				lastLabel = caption;
				drawn.Add("label " + caption);
				return null;
			}
			string key = (kind == "field" ? "=" : "") + caption;
			counts[key] = counts.TryGetValue(key, out int n) ? ++n : n = 1;
			string id = n > 1 ? caption + "#" + n : caption;
			string text = queuedAt == Time.frames - 1 && queued.Remove(key + (n > 1 ? "#" + n : ""), out string t) ? t : null;
			drawn.Add(kind + " " + id + (value != null ? " = " + (text ?? value) : ""));
			return text;
		}

		static void Begin()
		{
			if (frame != Time.frames)
			{
				frame = Time.frames;
				drawn.Clear();
				counts.Clear();
			}
		}

		// Records each entry of a selection grid, marking the selected one "grid*".
		internal static int Grid(int selected, string[] captions)
		{
			Begin();
			int chosen = selected, start = drawn.Count;
			for (int i = 0; i < captions.Length; i++)
				if (Draw("grid", captions[i]) != null)
					chosen = i;
			if (chosen >= 0 && chosen < captions.Length)
				drawn[start + chosen] = "grid*" + drawn[start + chosen].Substring(4);
			return chosen;
		}

		internal static string[] Captions(GUIContent[] content, Texture[] images)
		{
			int length = content != null ? content.Length : images.Length;
			string[] captions = new string[length];
			for (int i = 0; i < length; i++)
			{
				Texture image = content != null ? content[i].image : images[i];
				string text = content != null ? content[i].text : null;
				captions[i] = !string.IsNullOrEmpty(text) ? text : image != null && image.name != "" ? image.name : "[" + i + "]";
			}
			return captions;
		}

		internal static string Field(string text)
		{
			return Draw("field", lastLabel, text) ?? text;
		}

		public static bool Button(Rect position, string text) { return Draw("button", text) != null; }
		public static bool Button(Rect position, string text, GUIStyle style) { return Draw("button", text) != null; }
		public static void Label(Rect position, string text) { Draw("label", text); }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return Grid(selected, Captions(content, null)); }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUILayout
	{
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Draw("label", text); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Draw("label", text); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Draw("button", text) != null; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return GUI.Grid(selected, texts); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options) { return GUI.Grid(selected, GUI.Captions(null, images)); }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options) { return GUI.Grid(selected, GUI.Captions(null, images)); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Draw(value ? "toggle*" : "toggle", text) != null ? !value : value; }
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIStyle
	{
		public static GUIStyle none = new GUIStyle();
		public float fixedWidth, fixedHeight;
		public bool wordWrap;

		public GUIStyle()
		{
		}

		public GUIStyle(GUIStyle other)
		{
			fixedWidth = other.fixedWidth;
			fixedHeight = other.fixedHeight;
			wordWrap = other.wordWrap;
		}
	}

	public class GUIContent
	{
		public string text = "";
		public Texture image;

		public GUIContent(string text)
		{
			this.text = text;
		}

		public GUIContent(Texture image)
		{
			this.image = image;
		}
	}

	public class GUISkin : ScriptableObject
	{
		public GUIStyle button = new GUIStyle(), label = new GUIStyle();
	}

	public class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawWireCube(Vector3 center, Vector3 size) { }
	}
}
