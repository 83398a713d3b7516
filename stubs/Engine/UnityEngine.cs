// Stand-in for the Unity engine (UnityEngine): plain objects, value types and the small static
// services the game's scripts call. Only the members that the scripts use are here; the running
// of levels, frames, GUI events and coroutines is in Host.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using EngineStandIn;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;

		public static void Destroy(Object obj)
		{
			Host.destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t)
		{
			Host.destroy(obj, t);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
	}

	/// <summary>A started coroutine; a coroutine that yields it resumes once it has ended.</summary>
	public class Coroutine
	{
		internal bool done;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Host.start_coroutine(this, routine);
		}

		public static void print(object message)
		{
			Debug.Log(message);
		}
	}

	public class Transform : Component
	{
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 localPosition;
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject()
		{
			name = "New Game Object";
			transform = new Transform();
			transform.gameObject = this;
			Host.objects.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		public static GameObject Find(string name)
		{
			return Host.objects.Find(o => o.name == name);
		}
	}

	public class Texture : Object
	{
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// Does nothing here. In Unity, SetPixels fills the texture and Apply uploads it; this stub
		/// keeps no pixel data.
		/// </summary>
		public void SetPixels(Color[] colors)
		{
		}

		public void Apply()
		{
		}
	}

	public class Sprite : Object
	{
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public class Material : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class AudioSource : Behaviour
	{
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
		public int sortingOrder;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPC : Attribute
	{
	}

	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero
		{
			get { return new Vector2(0, 0); }
		}

		public override string ToString()
		{
			return "(" + Host.num(x) + "," + Host.num(y) + ")";
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString()
		{
			return "(" + Host.num(x) + "," + Host.num(y) + "," + Host.num(z) + ")";
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public bool Contains(Vector2 point)
		{
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}

		public override string ToString()
		{
			return Host.num(x) + "," + Host.num(y) + " " + Host.num(width) + "x" + Host.num(height);
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1f;
		}

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white { get { return new Color(1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0); } }
		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color green { get { return new Color(0, 1, 0); } }
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte r, byte g, byte b, byte a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static implicit operator Color(Color32 c)
		{
			return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
		}
	}

	public enum RuntimePlatform { WindowsEditor, WindowsPlayer, Android }
	public enum CursorMode { Auto }

	/// <summary>
	/// Typed in-memory store: an int, a float and a string under the same key are kept apart, and a
	/// missing key gives the default.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static Dictionary<string, int> ints = new Dictionary<string, int>();
		internal static Dictionary<string, float> floats = new Dictionary<string, float>();
		internal static Dictionary<string, string> strings = new Dictionary<string, string>();

		public static int GetInt(string key)
		{
			int value;
			return ints.TryGetValue(key, out value) ? value : 0;
		}

		public static float GetFloat(string key)
		{
			float value;
			return floats.TryGetValue(key, out value) ? value : 0f;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			strings[key] = value;
		}
	}

	/// <summary>
	/// No art ships: every path gives a blank placeholder of the asked type, named after the path.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Texture2D));
		}

		/// <summary>
		/// A path with no asset still gives a named instance of the asked type, unlike Unity, which
		/// gives null. The one-argument form always makes a Texture2D, whereas Unity returns
		/// whatever asset is at the path.
		/// </summary>
		public static Object Load(string path, Type type)
		{
			Object placeholder = (Object)Activator.CreateInstance(type);
			placeholder.name = path;
			return placeholder;
		}
	}

	public static class Application
	{
		/// <summary>
		/// Always WindowsPlayer here; Unity reports the platform the game actually runs on.
		/// </summary>
		public static RuntimePlatform platform
		{
			get { return RuntimePlatform.WindowsPlayer; }
		}

		public static void LoadLevel(int index)
		{
			Host.next_level = index;
		}

		public static void Quit()
		{
			Host.quit = true;
			Host.log.WriteLine("quit");
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Plain writable fields with a fixed start size, unlike Unity's read-only window size, so
		/// tests can set them to change the layout.
		/// </summary>
		public static int width = 740;
		public static int height = 430;
	}

	public static class Time
	{
		/// <summary>
		/// Counts frames at 30 per second instead of real time as in Unity, so it advances only as
		/// Host.frame does.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return Host.frame / 30f; }
		}
	}

	public static class Random
	{
		public static float Range(float min, float max)
		{
			return min + (float)Host.random.NextDouble() * (max - min);
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Host.log.WriteLine(message);
		}
	}

	public static class Cursor
	{
		/// <summary>
		/// Does nothing here, unlike Unity, which changes the mouse cursor.
		/// </summary>
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode mode)
		{
		}
	}

	public enum TouchScreenKeyboardType { NumberPad }

	public class TouchScreenKeyboard
	{
		public string text;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType type)
		{
			Host.keyboard = new TouchScreenKeyboard();
			Host.keyboard.text = text;
			return Host.keyboard;
		}
	}
}
