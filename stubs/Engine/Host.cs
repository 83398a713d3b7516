// Stand-in for the Unity player's main loop: it holds the loaded level (its scripts, game objects
// and coroutines), runs frames (Start, Update, coroutines, OnGUI per input event and a repaint),
// records the GUI drawn in the last repaint as "the screen", and prints every exception that a
// script throws, the way Unity's console does, before going on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;

namespace EngineStandIn
{
	public class Control
	{
		public string kind;
		public Rect rect;
		public string text;
		public string tooltip;

		public override string ToString()
		{
			return kind + " " + rect + " \"" + text + "\"" + (string.IsNullOrEmpty(tooltip) ? string.Empty : " tip=" + tooltip);
		}
	}

	class Routine
	{
		public MonoBehaviour owner;
		public IEnumerator body;
		public object waiting;
		public Coroutine coroutine = new Coroutine();

		/// <summary>True when what it yielded (nothing, a frame, a done request or coroutine) lets it go on.</summary>
		public bool ready()
		{
			WWW www = waiting as WWW;
			Coroutine inner = waiting as Coroutine;
			return (www == null || www.isDone) && (inner == null || inner.done);
		}
	}

	public static class Host
	{
		public static TextWriter log = Console.Out;
		/// <summary>Creates the scripts of a level, with their Inspector values (the scene list).</summary>
		public static Func<int, List<MonoBehaviour>> scenes;
		public static int level = -1;
		public static int frame;
		public static bool quit;
		/// <summary>Every message sent to the game server, as "Method(args)".</summary>
		public static List<string> sent = new List<string>();
		/// <summary>The controls of the last repaint.</summary>
		public static List<Control> screen = new List<Control>();
		public static System.Random random = new System.Random(0);

		internal static int next_level = -1;
		internal static bool clicked;
		internal static TouchScreenKeyboard keyboard;
		internal static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static Dictionary<MonoBehaviour, int> depths = new Dictionary<MonoBehaviour, int>();
		static List<Routine> routines = new List<Routine>();
		static List<KeyValuePair<GameObject, float>> doomed = new List<KeyValuePair<GameObject, float>>();
		static List<Control> drawing;
		static Vector2 mouse = new Vector2(-1, -1);
		static string last_error;
		static int last_error_frame;

		/// <summary>Forgets everything: preferences, level, messages, screen and clock.</summary>
		public static void reset()
		{
			PlayerPrefs.ints.Clear();
			PlayerPrefs.floats.Clear();
			PlayerPrefs.strings.Clear();
			unload();
			level = -1;
			next_level = -1;
			frame = 0;
			quit = false;
			sent.Clear();
			screen = new List<Control>();
			keyboard = null;
			mouse = new Vector2(-1, -1);
			GUI.focused = string.Empty;
			random = new System.Random(0);
		}

		/// <summary>The key prefix that every script builds: process id and start-time millisecond.</summary>
		public static string appid
		{
			get {
				System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
				return process.Id.ToString() + process.StartTime.Millisecond.ToString();
			}
		}

		public static void load_level(int index)
		{
			unload();
			level = index;
			next_level = -1;
			log.WriteLine("load level " + index);
			foreach (MonoBehaviour script in scenes(index)) {
				script.gameObject = new GameObject();
				script.gameObject.name = script.GetType().Name;
				scripts.Add(script);
			}
		}

		static void unload()
		{
			scripts.Clear();
			started.Clear();
			depths.Clear();
			routines.Clear();
			objects.Clear();
			doomed.Clear();
		}

		/// <summary>
		/// Runs one frame: Start for new scripts, Update, the coroutines that can go on, then OnGUI
		/// for each input event (lower GUI.depth first) and for the repaint (lower depth drawn last,
		/// on top). A level load or destroy asked for in the frame takes effect at its end.
		/// </summary>
		public static void run_frame(params UnityEngine.Event[] events)
		{
			if (quit) {
				return;
			}
			foreach (MonoBehaviour script in scripts.ToList()) {
				if (started.Add(script)) {
					call(script, "Start");
				}
			}
			foreach (MonoBehaviour script in scripts.ToList()) {
				call(script, "Update");
			}
			foreach (Routine routine in routines.ToList()) {
				WWW www = routine.waiting as WWW;
				if (routine.ready()) {
					if (www != null) {
						log.WriteLine(www);
					}
					step(routine);
				}
			}
			foreach (UnityEngine.Event e in events) {
				gui(e, scripts.OrderBy(s => depth_of(s)).ToList());
			}
			drawing = new List<Control>();
			UnityEngine.Event repaint = new UnityEngine.Event();
			repaint.type = EventType.Repaint;
			repaint.mousePosition = mouse;
			gui(repaint, scripts.OrderByDescending(s => depth_of(s)).ToList());
			screen = drawing;
			drawing = null;
			clicked = false;
			frame++;
			foreach (KeyValuePair<GameObject, float> pair in doomed.ToList()) {
				if (pair.Value <= Time.realtimeSinceStartup) {
					objects.Remove(pair.Key);
					doomed.Remove(pair);
				}
			}
			if (next_level >= 0) {
				load_level(next_level);
			}
		}

		static int depth_of(MonoBehaviour script)
		{
			int depth;
			return depths.TryGetValue(script, out depth) ? depth : 0;
		}

		static void gui(UnityEngine.Event e, List<MonoBehaviour> order)
		{
			UnityEngine.Event.current = e;
			foreach (MonoBehaviour script in order) {
				GUI.depth = 0;
				GUI.tooltip = string.Empty;
				GUI.next_name = null;
				call(script, "OnGUI");
				depths[script] = GUI.depth;
			}
			UnityEngine.Event.current = null;
		}

		public static void click(float x, float y)
		{
			point(x, y);
			clicked = true;
			GUI.focused = string.Empty;
			run_frame(input(EventType.MouseDown, KeyCode.None, null));
		}

		public static void type(float x, float y, string text)
		{
			point(x, y);
			GUI.focused = string.Empty;
			run_frame(input(EventType.KeyDown, KeyCode.None, text));
		}

		public static void key(KeyCode code)
		{
			run_frame(input(EventType.KeyDown, code, null), input(EventType.KeyUp, code, null));
		}

		/// <summary>Types text on the open touch-screen keyboard and closes it.</summary>
		public static void keyboard_text(string text)
		{
			if (keyboard != null) {
				keyboard.text = text;
				keyboard.done = true;
			}
			run_frame();
		}

		/// <summary>
		/// Delivers a game-server message to every [RPC] method of that name in the level's
		/// scripts, as uLink does, then runs a frame.
		/// </summary>
		public static void rpc(string method, string message)
		{
			log.WriteLine("<- server " + method + "(" + message + ")");
			foreach (MonoBehaviour script in scripts.ToList()) {
				MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (info != null && info.GetCustomAttribute<RPC>() != null) {
					call(script, info, new object[] { message });
				}
			}
			run_frame();
		}

		/// <summary>
		/// Runs frames until no coroutine is left, at most limit frames. While every coroutine
		/// waits on a web request, it waits for one to answer instead of running empty frames.
		/// </summary>
		public static void settle(int limit = 600)
		{
			for (int n = 0; n < limit && !quit; n++) {
				List<Task> waiting = new List<Task>();
				foreach (Routine routine in routines) {
					WWW www = routine.waiting as WWW;
					if (routine.ready()) {
						waiting = null;
						break;
					}
					if (www != null) {
						waiting.Add(www.task);
					}
				}
				if (waiting != null && waiting.Count > 0) {
					Task.WaitAny(waiting.ToArray(), 10000);
				}
				run_frame();
				if (routines.Count == 0) {
					return;
				}
			}
		}

		static UnityEngine.Event input(EventType type, KeyCode code, string typed)
		{
			UnityEngine.Event e = new UnityEngine.Event();
			e.type = type;
			e.keyCode = code;
			e.typed = typed;
			e.mousePosition = mouse;
			return e;
		}

		static void point(float x, float y)
		{
			mouse = new Vector2(x, y);
			Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		}

		internal static void record(string kind, Rect rect, string text, string tooltip)
		{
			if (tooltip != null && rect.Contains(mouse)) {
				GUI.tooltip = tooltip;
			}
			if (drawing != null) {
				Control control = new Control();
				control.kind = kind;
				control.rect = rect;
				control.text = text;
				control.tooltip = tooltip;
				drawing.Add(control);
			}
		}

		internal static Coroutine start_coroutine(MonoBehaviour owner, IEnumerator body)
		{
			Routine routine = new Routine();
			routine.owner = owner;
			routine.body = body;
			routines.Add(routine);
			step(routine);
			return routine.coroutine;
		}

		static void step(Routine routine)
		{
			bool more;
			try {
				more = routine.body.MoveNext();
			} catch (Exception e) {
				string method = routine.body.GetType().Name;
				error(e, routine.owner, method.Substring(1, Math.Max(0, method.IndexOf('>') - 1)));
				more = false;
			}
			if (more) {
				routine.waiting = routine.body.Current;
			} else {
				routines.Remove(routine);
				routine.coroutine.done = true;
			}
		}

		static void call(MonoBehaviour script, string method)
		{
			MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (info != null) {
				call(script, info, null);
			}
		}

		static void call(MonoBehaviour script, MethodInfo info, object[] args)
		{
			try {
				info.Invoke(script, args);
			} catch (TargetInvocationException e) {
				error(e.InnerException, script, info.Name);
			}
		}

		static void error(Exception e, MonoBehaviour script, string method)
		{
			string line = e.GetType().Name + ": " + e.Message + " (" + script.GetType().Name + "." + method + ")";
			if (line != last_error || frame > last_error_frame + 1) {
				log.WriteLine(line);
			}
			last_error = line;
			last_error_frame = frame;
		}

		internal static void destroy(UnityEngine.Object obj, float t)
		{
			GameObject target = obj as GameObject;
			if (target != null) {
				doomed.Add(new KeyValuePair<GameObject, float>(target, Time.realtimeSinceStartup + t));
			}
		}

		internal static void sent_to_server(string method, object[] args)
		{
			string message = method + "(" + string.Join(",", args) + ")";
			sent.Add(message);
			log.WriteLine("-> server " + message);
		}

		/// <summary>The level's sprites, a line each: object name, sprite name, position.</summary>
		public static List<string> sprites()
		{
			List<string> lines = new List<string>();
			foreach (GameObject o in objects) {
				SpriteRenderer renderer = o.GetComponent<SpriteRenderer>();
				if (renderer != null) {
					lines.Add("sprite " + o.name + " \"" + (renderer.sprite == null ? string.Empty : renderer.sprite.name) + "\" at " + o.transform.localPosition);
				}
			}
			return lines;
		}

		public static void print_screen()
		{
			log.WriteLine("--- screen (level " + level + ", frame " + frame + ")");
			foreach (Control control in screen) {
				log.WriteLine(control);
			}
			foreach (string line in sprites()) {
				log.WriteLine(line);
			}
			log.WriteLine("---");
		}

		public static string num(float value)
		{
			return Math.Round(value, 2).ToString(CultureInfo.InvariantCulture);
		}
	}
}
