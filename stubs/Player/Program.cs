// Stand-in for the Unity player: `Player LEVEL SESSION_FILE [SCRIPT_FILE]` writes the session's
// keys, starts the web-service stand-in on the loopback port that the session's DB_URL names,
// loads LEVEL from the scene list and runs the input script (stdin when no file is given), one
// command a line. It prints the log as it goes and the screen for each `screen` and at the end.
using System;
using System.Globalization;
using System.IO;
using EngineStandIn;
using UnityEngine;

namespace Player
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			if (args.Length < 2) {
				Console.Error.WriteLine("usage: Player LEVEL SESSION_FILE [SCRIPT_FILE]");
				return 2;
			}
			Host.reset();
			Session.apply(args[1]);
			Uri db_url = new Uri(PlayerPrefs.GetString(Host.appid + " DB_URL"));
			Backend.WebService service = new Backend.WebService(Backend.WebService.DataFile);
			service.Start(db_url.Port);
			Scenes.load(Scenes.file);
			Host.load_level(int.Parse(args[0]));
			TextReader script = args.Length > 2 ? new StreamReader(args[2]) : Console.In;
			string line;
			while (!Host.quit && (line = script.ReadLine()) != null) {
				if (line.Trim().Length > 0 && !line.StartsWith("#")) {
					Host.log.WriteLine("> " + line);
					run(line);
				}
			}
			Host.print_screen();
			service.Stop();
			return 0;
		}

		/// <summary>
		/// One command: frames N, settle, wait SECONDS, click X Y, click TEXT, type X Y TEXT,
		/// keyboard TEXT, key Return, rpc METHOD MESSAGE, screen.
		/// </summary>
		public static void run(string line)
		{
			string[] words = line.Trim().Split(' ');
			string rest = words.Length > 1 ? line.Trim().Substring(words[0].Length + 1) : string.Empty;
			switch (words[0]) {
			case "frames":
				for (int n = int.Parse(words[1]); n > 0; n--) {
					Host.run_frame();
				}
				break;
			case "settle":
				Host.settle();
				break;
			case "wait":
				for (int n = (int)(number(words[1]) * 30); n > 0; n--) {
					Host.run_frame();
				}
				break;
			case "click":
				float x, y;
				if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x) && float.TryParse(words[2], NumberStyles.Float, CultureInfo.InvariantCulture, out y)) {
					Host.click(x, y);
				} else {
					Control control = Host.screen.Find(c => c.text == rest && c.kind.EndsWith("button")) ?? Host.screen.Find(c => c.text == rest);
					if (control == null) {
						Host.log.WriteLine("no control \"" + rest + "\" on the screen");
					} else {
						Host.click(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
					}
				}
				break;
			case "type":
				Host.type(number(words[1]), number(words[2]), words.Length > 3 ? line.Trim().Substring(words[0].Length + words[1].Length + words[2].Length + 3) : string.Empty);
				break;
			case "keyboard":
				Host.keyboard_text(rest);
				break;
			case "key":
				Host.key((KeyCode)Enum.Parse(typeof(KeyCode), rest));
				break;
			case "rpc":
				Host.rpc(words[1], words.Length > 2 ? rest.Substring(words[1].Length + 1) : string.Empty);
				break;
			case "screen":
				Host.print_screen();
				break;
			default:
				Host.log.WriteLine("unknown command: " + line);
				break;
			}
		}

		static float number(string word)
		{
			return float.Parse(word, CultureInfo.InvariantCulture);
		}
	}
}
