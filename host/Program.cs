// The start: plays Unity's part for this game. It builds scene 0, runs fixed frames and reads one
// command a line from standard input (wait, tap, press, release, back, pause, resume, show, quit).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		for (int i = 0; i < args.Length; ++i)
		{
			if (args[i] == "--prefs" && i + 1 < args.Length) PlayerPrefs.FilePath = args[++i];
			else if (args[i] == "--signin" && i + 1 < args.Length) GooglePlayGames.PlayGamesPlatform.RefuseSignIn = args[++i] == "fail";
		}
		Engine.SceneBuilder = Scenes.Build;
		Engine.LoadScene(0);

		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			Console.WriteLine("> " + line);
			string[] parts = line.Split(new[] { ' ' }, 2);
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "wait": Wait(float.Parse(arg, CultureInfo.InvariantCulture)); break;
				case "tap": Touch(arg, "OnClick"); break;
				case "press": Touch(arg, "OnPress", true); break;
				case "release": Touch(arg, "OnPress", false); break;
				case "back": Input.PressBack(); Engine.Frame(); break;
				case "pause": Engine.Broadcast("OnApplicationPause", true); Engine.Frame(); break;
				case "resume": Engine.Broadcast("OnApplicationPause", false); Engine.Frame(); break;
				case "show": Show(); break;
				case "quit": Engine.QuitRequested = true; break;
				default: Console.WriteLine("unknown command: " + parts[0]); break;
			}
		}
		PlayerPrefs.Save();
		return 0;
	}

	static void Wait(float seconds)
	{
		int frames = (int)Math.Round(seconds / Engine.FrameTime);
		for (int i = 0; i < frames && !Engine.QuitRequested; ++i) Engine.Frame();
		PrintSounds();
	}

	static void PrintSounds()
	{
		if (AudioSource.OneShots.Count == 0) return;
		Console.WriteLine("sounds: " + string.Join(", ", AudioSource.OneShots.Select(kv => kv.Key + " x" + kv.Value)));
		AudioSource.OneShots.Clear();
	}

	/// <summary>A path from a scene root down; "Name#2" is the second child of that name.</summary>
	static GameObject Find(string path)
	{
		IEnumerable<Transform> level = Engine.Roots().Select(go => go.transform);
		Transform found = null;
		foreach (string part in path.Split('/'))
		{
			string name = part;
			int nth = 1;
			int hash = part.LastIndexOf('#');
			if (hash > 0 && int.TryParse(part.Substring(hash + 1), out nth)) name = part.Substring(0, hash);
			else nth = 1;
			found = level.Where(t => t.name == name).Skip(nth - 1).FirstOrDefault();
			if (found == null) return null;
			level = found.Cast<Transform>();
		}
		return found == null ? null : found.gameObject;
	}

	/// <summary>
	/// A touch on an object; a disabled button refuses it, but a press already on it is still released.
	/// A release clicks too, as NGUI does, while the button is enabled.
	/// </summary>
	static void Touch(string path, string message, params object[] args)
	{
		GameObject go = Find(path);
		UIButton button = go == null ? null : go.GetComponent<UIButton>();
		bool release = args.Length > 0 && false.Equals(args[0]);
		if (go == null) Console.WriteLine("no object " + path);
		else if (!go.activeInHierarchy) Console.WriteLine("refused: " + path + " is inactive");
		else if (button != null && !button.isEnabled && !release) Console.WriteLine("refused: " + path + " is disabled");
		else
		{
			Engine.Send(go, message, args);
			if (release && (button == null || button.isEnabled)) Engine.Send(go, "OnClick");
		}
		Engine.Frame();
	}

	/// <summary>
	/// Every active label's text and sprite's name under the UI root, by path, the background and the
	/// looping effects that run.
	/// </summary>
	static void Show()
	{
		GameObject bg = GameObject.Find("env_bg");
		if (bg != null) Console.WriteLine("background: " + bg.GetComponent<SpriteRenderer>().sprite.name);
		List<string> loops = Engine.Objects().Where(go => go.activeInHierarchy && go.GetComponent<SeventyOneSquared.PDUnity>() is SeventyOneSquared.PDUnity fx && fx.Running && fx.AutoLoop).Select(go => go.name).ToList();
		if (loops.Count > 0) Console.WriteLine("effects: " + string.Join(", ", loops));
		foreach (GameObject root in Engine.Roots())
			if (root.name == "UI Root" && root.activeInHierarchy) ShowTree(root.transform, root.name);
	}

	static void ShowTree(Transform t, string path)
	{
		UILabel label = t.GetComponent<UILabel>();
		UISprite sprite = t.GetComponent<UISprite>();
		UIButton button = t.GetComponent<UIButton>();
		List<string> parts = new List<string>();
		if (sprite != null && sprite.enabled) parts.Add("[" + sprite.spriteName + (sprite.fillAmount < 1f ? string.Format(CultureInfo.InvariantCulture, " {0:0.00}", sprite.fillAmount) : "") + "]");
		if (label != null && label.enabled) parts.Add("\"" + label.text + "\"");
		if (button != null && !button.isEnabled) parts.Add("(disabled)");
		else if (button != null && button.state == UIButtonColor.State.Disabled) parts.Add("(grey)");
		if (parts.Count > 0) Console.WriteLine(path + " " + string.Join(" ", parts));
		Dictionary<string, int> seen = new Dictionary<string, int>();
		foreach (Transform child in t)
		{
			int n;
			seen.TryGetValue(child.name, out n);
			seen[child.name] = ++n;
			if (child.gameObject.activeSelf) ShowTree(child, path + "/" + child.name + (n > 1 ? "#" + n : ""));
		}
	}
}
