using System;
using System.Collections.Generic;
using System.IO;
using EngineStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the game as the player joins it: the web-service stand-in on a free loopback port, the
/// example session under this process's appid (its DB_URL pointed at that port), the scene list,
/// and a level; commands go through the player's own command runner.
/// </summary>
public class Game : IDisposable
{
	Backend.WebService service;
	public StringWriter log = new StringWriter();

	public Game(int level)
	{
		Host.reset();
		Host.log = log;
		Player.Session.apply(Path.Combine(AppContext.BaseDirectory, "session.txt"));
		service = new Backend.WebService(Backend.WebService.DataFile);
		int port = service.Start(0);
		PlayerPrefs.SetString(Host.appid + " DB_URL", "http://127.0.0.1:" + port + "/unitymysql/");
		Player.Scenes.load(Player.Scenes.file);
		Host.load_level(level);
	}

	public void run(params string[] lines)
	{
		foreach (string line in lines) {
			Player.Program.run(line);
		}
	}

	public List<string> sent
	{
		get { return Host.sent; }
	}

	/// <summary>The first control on the screen of that kind with that text, or null.</summary>
	public Control find(string kind, string text)
	{
		return Host.screen.Find(c => c.kind == kind && c.text == text);
	}

	public bool shows(string text)
	{
		return Host.screen.Exists(c => c.text == text);
	}

	public static int pref_int(string suffix)
	{
		return PlayerPrefs.GetInt(Host.appid + suffix);
	}

	public static string pref_string(string suffix)
	{
		return PlayerPrefs.GetString(Host.appid + suffix);
	}

	public void Dispose()
	{
		Screen.width = 740;
		Screen.height = 430;
		service.Stop();
	}
}
