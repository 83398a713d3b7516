// Stand-in for the missing login scene: writes the keys that it would write (client id, DB_URL,
// USERNAME, ...) from a session file, one key a line: type (int, float, string), the key's suffix
// after appid, and the value, separated by tabs.
using System.IO;
using EngineStandIn;
using UnityEngine;

namespace Player
{
	public static class Session
	{
		public static void apply(string path)
		{
			foreach (string line in File.ReadAllLines(path)) {
				if (line.Trim().Length == 0 || line.StartsWith("#")) {
					continue;
				}
				string[] parts = line.Split('\t');
				string key = Host.appid + parts[1];
				if (parts[0] == "int") {
					PlayerPrefs.SetInt(key, int.Parse(parts[2]));
				} else if (parts[0] == "float") {
					PlayerPrefs.SetFloat(key, float.Parse(parts[2], System.Globalization.CultureInfo.InvariantCulture));
				} else {
					PlayerPrefs.SetString(key, parts[2]);
				}
			}
		}
	}
}
