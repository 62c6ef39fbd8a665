// Stand-in for Unity's immediate-mode GUI (GUI, GUILayout, GUIStyle, GUIContent, GUISkin) and Gizmos: nothing is drawn, no control is ever pressed, values come back unchanged.
namespace UnityEngine
{
	public class GUI
	{
		static GUISkin current;

		public static GUISkin skin
		{
			get { return current ?? (current = new GUISkin()); }
			set { current = value; }
		}

		public static bool Button(Rect position, string text) { return false; }
		public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) { return selected; }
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
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options) { return selected; }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, params GUILayoutOption[] options) { return selected; }
		public static int SelectionGrid(int selected, Texture[] images, int xCount, GUIStyle style, params GUILayoutOption[] options) { return selected; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
	}

	public sealed class GUILayoutOption
	{
	}

	public class GUIStyle
	{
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
