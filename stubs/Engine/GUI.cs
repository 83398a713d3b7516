// Stand-in for Unity's immediate-mode GUI (UnityEngine.GUI and its styles, events and input):
// nothing is rendered; every control drawn in a pass is recorded, and a click, typed text or key
// from the player reaches the controls as Unity's GUI events do.
using EngineStandIn;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleCenter }
	public enum FontStyle { Normal, Bold }
	public enum TextClipping { Clip }
	public enum KeyCode { None, Return }
	public enum EventType { MouseDown, KeyDown, KeyUp, Repaint, Used }

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public int fontSize;
		public TextAnchor alignment;
		public FontStyle fontStyle;
		public TextClipping clipping;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public GUIStyleState focused = new GUIStyleState();
	}

	public class GUISettings
	{
		public Color selectionColor;
		public Color cursorColor;
		public float cursorFlashSpeed;
	}

	public class GUISkin
	{
		public GUIStyle box = new GUIStyle();
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
		public GUIStyle textField = new GUIStyle();
		public GUISettings settings = new GUISettings();
	}

	public class GUIContent
	{
		public string text;
		public string tooltip;

		public GUIContent(string text, string tooltip)
		{
			this.text = text;
			this.tooltip = tooltip;
		}
	}

	public class Event
	{
		public EventType type;
		public KeyCode keyCode;
		public Vector2 mousePosition;
		internal string typed;

		public static Event current;
	}

	public static class Input
	{
		public static Vector3 mousePosition;

		/// <summary>
		/// Only button 0 is ever down in this stub, and only in a frame with a recorded click,
		/// unlike Unity, which reports any pressed mouse button.
		/// </summary>
		public static bool GetMouseButtonDown(int button)
		{
			return button == 0 && Host.clicked;
		}
	}

	public static class GUI
	{
		public static int depth;
		public static GUISkin skin = new GUISkin();
		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static string tooltip = string.Empty;
		internal static string next_name;
		internal static string focused = string.Empty;

		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect)
		{
			if (image != null) {
				Host.record("texture", position, image.name.Length > 0 ? image.name : "(" + image.width + "x" + image.height + ")", null);
			}
		}

		public static void Label(Rect position, string text)
		{
			Host.record("label", position, text, null);
		}

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			return clickable("button", position, new GUIContent(text, string.Empty));
		}

		public static bool Button(Rect position, GUIContent content)
		{
			return clickable("button", position, content);
		}

		public static bool Button(Rect position, GUIContent content, GUIStyle style)
		{
			return clickable("button", position, content);
		}

		/// <summary>
		/// This stub returns true only for the click event itself, unlike Unity's RepeatButton,
		/// which keeps returning true every frame while the button is held.
		/// </summary>
		public static bool RepeatButton(Rect position, GUIContent content)
		{
			return clickable("repeatbutton", position, content);
		}

		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			if (hit(position, true)) {
				if (Event.current.typed != null) {
					text = Event.current.typed;
				}
				Event.current.type = EventType.Used;
			}
			if (text.Length > maxLength) {
				text = text.Substring(0, maxLength);
			}
			Host.record("textfield", position, text, null);
			return text;
		}

		public static void SetNextControlName(string name)
		{
			next_name = name;
		}

		public static string GetNameOfFocusedControl()
		{
			return focused;
		}

		/// <summary>
		/// A click counts as soon as the mouse goes down here, unlike Unity's Button, which returns
		/// true when the mouse is released over it.
		/// </summary>
		static bool clickable(string kind, Rect position, GUIContent content)
		{
			bool clicked = hit(position, false);
			if (clicked) {
				Event.current.type = EventType.Used;
			}
			Host.record(kind, position, content.text, content.tooltip);
			return clicked;
		}

		/// <summary>
		/// True when the current event is an unused click (or, for a text field, typed text) at a
		/// point inside the control, which then takes the keyboard focus. Either way the control
		/// uses up the name that SetNextControlName gave it.
		/// </summary>
		static bool hit(Rect position, bool takes_text)
		{
			string name = next_name;
			next_name = null;
			Event e = Event.current;
			bool pointed = e.type == EventType.MouseDown || takes_text && e.type == EventType.KeyDown && e.typed != null;
			if (!pointed || !position.Contains(e.mousePosition)) {
				return false;
			}
			focused = name ?? string.Empty;
			return true;
		}
	}
}
