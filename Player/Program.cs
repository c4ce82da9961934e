// The host's part (not the game): the Player, the game's start. It registers the two scenes that it
// builds in code (0 "Startup", 1 "Menu"), starts scene 0 on the engine stand-in, runs frames in
// simulated time and reads commands, one a line, from standard input until "quit" or the end of input.
//   wait SECONDS   run frames for that many seconds
//   click PATH     tap the button at that path (an active button whose collider is enabled); each of
//                  its Button components sends its message, in order
//   tap X Y        a touch at that screen point (it begins on the next frame)
//   key escape     the Android back key (on the next frame)
//   screen         the labels shown, the buttons that can be clicked, the stage objects on screen
//   quit           end
// Options: --prefs FILE (the PlayerPrefs file, default player.prefs here), --seed N (random seed).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Options, the command loop and the commands.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string prefsFile = "player.prefs";
		for(int i = 0; i < args.Length; i++)
		{
			if(args[i] == "--prefs" && i + 1 < args.Length)
				prefsFile = args[++i];
			else if(args[i] == "--seed" && i + 1 < args.Length)
				Engine.Seed(int.Parse(args[++i], CultureInfo.InvariantCulture));
			else
			{
				Console.WriteLine("usage: Player [--prefs FILE] [--seed N]");
				return 2;
			}
		}
		Engine.prefsPath = Path.GetFullPath(prefsFile);

		Engine.RegisterScene(0, "Startup", StartupScene.Build);
		Engine.RegisterScene(1, "Menu", MenuScene.Build);
		Engine.Start(0);

		string line;
		while((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if(line.Length == 0)
				continue;
			Console.WriteLine("> " + line);
			if(line == "quit")
				break;
			Command(line);
		}
		return 0;
	}

	static void Command(string line)
	{
		string[] words = line.Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		string rest = words.Length > 1 ? words[1].Trim() : string.Empty;
		float x, y;
		switch(words[0])
		{
			case "wait":
				if(float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out x))
					Engine.Run(x);
				else
					Console.WriteLine("usage: wait SECONDS");
				break;
			case "click":
				Click(rest);
				break;
			case "tap":
				string[] xy = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if(xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					Engine.Touch(new Vector2(x, y));
				else
					Console.WriteLine("usage: tap X Y");
				break;
			case "key":
				if(rest == "escape")
					Engine.Key(KeyCode.Escape);
				else
					Console.WriteLine("usage: key escape");
				break;
			case "screen":
				PrintScreen();
				break;
			default:
				Console.WriteLine("unknown command: " + words[0] + " (wait, click, tap, key, screen, quit)");
				break;
		}
	}

	static void Click(string path)
	{
		GameObject go = Engine.AllGameObjects().FirstOrDefault(item => PathOf(item) == path);
		Button button = go == null ? null : go.GetComponent<Button>();
		if(button == null)
			Console.WriteLine("no button " + path);
		else if(!IsClickable(button))
			Console.WriteLine("cannot click " + path + " now");
		else
			foreach(Button each in go.GetComponentsInChildren<Button>().Where(component => component.gameObject == go))
				each.Click();
	}

	/// <summary>
	/// A button can be tapped when its object is active, its collider is enabled and it is drawn.
	/// </summary>
	static bool IsClickable(Button button)
	{
		return button.gameObject.active && button.collider != null && button.collider.enabled && IsDrawn(button.transform);
	}

	/// <summary>
	/// A label is shown when its object is active, it is enabled with text and alpha above 0, and it
	/// is drawn.
	/// </summary>
	static bool IsShown(UILabel label)
	{
		return label.gameObject.active && label.enabled && label.alpha > 0 && !string.IsNullOrEmpty(label.text) && IsDrawn(label.transform);
	}

	/// <summary>
	/// A widget is drawn when the panel that draws it (the nearest UIPanel above it) is enabled and
	/// it is not scaled to nothing (as buttons are before they pop up).
	/// </summary>
	static bool IsDrawn(Transform widget)
	{
		bool panelFound = false;
		for(Transform t = widget; t != null; t = t.parent)
		{
			if(t.localScale.x == 0 || t.localScale.y == 0)
				return false;
			UIPanel panel = t.GetComponent<UIPanel>();
			if(panel != null && !panelFound)
			{
				if(!panel.enabled)
					return false;
				panelFound = true;
			}
		}
		return true;
	}

	const float margin = 64;

	static void PrintScreen()
	{
		List<GameObject> all = Engine.AllGameObjects().ToList();
		Console.WriteLine("--- screen");
		foreach(GameObject go in all)
		{
			UILabel label = go.GetComponent<UILabel>();
			if(label != null && IsShown(label))
				Console.WriteLine("label " + PathOf(go) + ": " + label.text.Replace("\n", "\\n"));
		}
		foreach(GameObject go in all)
		{
			Button button = go.GetComponent<Button>();
			if(button != null && IsClickable(button))
				Console.WriteLine("button " + PathOf(go));
		}
		// the HUD's tap-here marker sits at the screen point to tap
		if(HUD.instance != null && HUD.instance.tapHereMarker.gameObject.active)
			Console.WriteLine("tap here (" + Mathf.Round(HUD.instance.tapHereMarker.localPosition.x) + ", " + Mathf.Round(HUD.instance.tapHereMarker.localPosition.y) + ")");
		Camera camera = Camera.main;
		if(camera != null)
		{
			foreach(GameObject go in all)
			{
				if(!MenuScene.IsStageObject(go))
					continue;
				// listed while its centre is on screen or near enough for part of it to show
				Vector3 p = camera.WorldToScreenPoint(go.transform.position);
				if(p.x >= -margin && p.x <= Screen.width + margin && p.y >= -margin && p.y <= Screen.height + margin)
					Console.WriteLine("stage " + go.name + " (" + Mathf.Round(p.x) + ", " + Mathf.Round(p.y) + ")");
			}
		}
		Console.WriteLine("---");
	}

	public static string PathOf(GameObject go)
	{
		string path = go.name;
		for(Transform t = go.transform.parent; t != null; t = t.parent)
			path = t.name + "/" + path;
		return path;
	}
}
