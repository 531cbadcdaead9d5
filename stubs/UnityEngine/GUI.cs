// Stand-in for the Unity engine's immediate-mode GUI: styles and colours are kept, nothing is drawn or clicked (not the real engine).
using System;

namespace UnityEngine
{
	public enum FontStyle
	{
		Normal,
		Bold
	}

	public enum TextAnchor
	{
		UpperLeft, UpperCenter, MiddleCenter
	}

	public class GUIContent
	{
		public string text;

		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public bool wordWrap;

		public GUIStyle() { }

		public GUIStyle(GUIStyle other)
		{
			name = other.name;
			fontSize = other.fontSize;
			fontStyle = other.fontStyle;
			alignment = other.alignment;
			wordWrap = other.wordWrap;
		}

		// The skin's style of that name, as in Unity.
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }

		// Lines of text at 1.2 x font size, wrapped at about half a font size per character when wordWrap is on.
		public float CalcHeight(GUIContent content, float width)
		{
			float size = fontSize > 0 ? fontSize : 13f;
			int lines = 0;
			foreach (string line in (content.text ?? "").Split('\n'))
			{
				int perLine = Math.Max(1, (int)(width / (size * 0.5f)));
				lines += wordWrap ? Math.Max(1, (line.Length + perLine - 1) / perLine) : 1;
			}
			return lines * size * 1.2f;
		}
	}

	public sealed class GUISkin : Object
	{
		public GUIStyle label = new GUIStyle { name = "label", wordWrap = true };
		public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
		public GUIStyle box = new GUIStyle { name = "box", alignment = TextAnchor.UpperCenter };

		public GUIStyle GetStyle(string styleName)
		{
			switch (styleName.ToLowerInvariant())
			{
				case "label": return label;
				case "button": return button;
				case "box": return box;
			}
			return new GUIStyle { name = styleName };
		}
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static GUISkin skin = new GUISkin();

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }

		// No pointer input reaches the GUI, so a button is never pressed.
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
	}
}
