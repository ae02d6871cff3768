// Stand-in for the engine's immediate-mode GUI: nothing is drawn. Labels are recorded for the host,
// buttons answer the left mouse button (GUI rects have their origin at the top left).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	[Serializable]
	public class GUIStyleState {
		public Color textColor;
	}

	[Serializable]
	public class GUIStyle {
		public Font font;
		public int fontSize;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public float fixedWidth, fixedHeight;
	}

	public static class GUI {
		internal static readonly List<string> labels = new List<string>();
		public static readonly List<Texture> drawn = new List<Texture>();
		public static Color color = Color.white;
		public static int depth;
		public static Matrix4x4 matrix;

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode = ScaleMode.StretchToFill, bool alphaBlend = true, float imageAspect = 0) { drawn.Add(image); }

		public static void Label(Rect position, string text, GUIStyle style) { labels.Add(text); }

		static bool Pointed(Rect position) {
			return position.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		}

		/// <summary>
		/// True on the frame the left button goes down over the rect; Unity's GUI.Button reports
		/// the click when the button is released over it.
		/// </summary>
		public static bool Button(Rect position, string text) { return Input.GetMouseButtonDown(0) && Pointed(position); }

		public static bool RepeatButton(Rect position, string text, GUIStyle style) { return Input.GetMouseButton(0) && Pointed(position); }

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style) {
			text += Input.inputString;
			return text.Length > maxLength ? text.Substring(0, maxLength) : text;
		}

		public static void SetNextControlName(string name) {}
		public static void FocusControl(string name) {}
	}
}
