// Stand-in for the Unity player's scenes: reads the scene list (src/Scenes.txt) and creates a
// level's scripts with their Inspector values, filling the fields it leaves empty as Unity's
// serializer does (a blank texture named after the field, a new style, an empty array).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
	public static class Scenes
	{
		public static string file
		{
			get { return Path.Combine(AppContext.BaseDirectory, "Scenes.txt"); }
		}

		/// <summary>Makes the scene list the source of every level that the engine loads.</summary>
		public static void load(string path)
		{
			string[] lines = File.ReadAllLines(path).Where(l => l.Trim().Length > 0 && !l.StartsWith("#")).ToArray();
			EngineStandIn.Host.scenes = level => create(lines, level);
		}

		static List<MonoBehaviour> create(string[] lines, int level)
		{
			List<MonoBehaviour> scripts = new List<MonoBehaviour>();
			foreach (string line in lines) {
				int space = line.IndexOf(' ');
				if (int.Parse(line.Substring(0, space)) != level) {
					continue;
				}
				string rest = line.Substring(space + 1);
				int eq = rest.IndexOf('=');
				if (eq < 0) {
					Type type = typeof(Planet).Assembly.GetType(rest.Trim());
					scripts.Add((MonoBehaviour)Activator.CreateInstance(type));
					continue;
				}
				string[] target = rest.Substring(0, eq).Trim().Split('.');
				MonoBehaviour script = scripts.Last(s => s.GetType().Name == target[0]);
				script.GetType().GetField(target[1]).SetValue(script, rest.Substring(eq + 1).Split(';').Select(v => v.Trim()).ToArray());
			}
			foreach (MonoBehaviour script in scripts) {
				serialize(script);
			}
			return scripts;
		}

		static void serialize(MonoBehaviour script)
		{
			foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
				if (field.GetValue(script) != null) {
					continue;
				}
				if (typeof(Texture).IsAssignableFrom(field.FieldType)) {
					Texture2D placeholder = new Texture2D();
					placeholder.name = field.Name;
					field.SetValue(script, placeholder);
				} else if (field.FieldType == typeof(GUIStyle)) {
					field.SetValue(script, new GUIStyle());
				} else if (field.FieldType.IsArray) {
					field.SetValue(script, Array.CreateInstance(field.FieldType.GetElementType(), 0));
				}
			}
		}
	}
}
