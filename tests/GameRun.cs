using System.Diagnostics;
using System.Text.RegularExpressions;

/// <summary>Runs the built game with its own prefs file and a command script, and reads what it prints.</summary>
public class GameRun
{
	public readonly string Output;
	public readonly string PrefsFile;

	GameRun(string output, string prefsFile)
	{
		Output = output;
		PrefsFile = prefsFile;
	}

	/// <summary>A prefs file from "Key=value" entries; an empty list gives a new player.</summary>
	public static string Prefs(params string[] entries)
	{
		string file = Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N") + ".prefs");
		File.WriteAllLines(file, entries.Select(e => e.Replace('=', '\t')));
		return file;
	}

	public static GameRun Start(string script, string prefsFile = null, string lang = "en_US.UTF-8", params string[] args)
	{
		prefsFile ??= Prefs();
		ProcessStartInfo psi = new ProcessStartInfo("dotnet")
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false,
		};
		psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Game.dll"));
		psi.ArgumentList.Add("--prefs");
		psi.ArgumentList.Add(prefsFile);
		foreach (string a in args) psi.ArgumentList.Add(a);
		psi.Environment["LANG"] = lang;
		using Process p = Process.Start(psi);
		p.StandardInput.Write(script.Replace(";", "\n") + "\n");
		p.StandardInput.Close();
		string output = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return new GameRun(output, prefsFile);
	}

	/// <summary>The n-th "show" (from 0; -1 is the last).</summary>
	public string Show(int n = -1)
	{
		string[] shows = Output.Split("> show\n").Skip(1).Select(s => s.Split("\n> ")[0]).ToArray();
		return shows[n < 0 ? shows.Length + n : n];
	}

	/// <summary>What a show prints after an object's path: its sprite, text and state.</summary>
	public static string At(string show, string path)
	{
		string line = show.Split('\n').FirstOrDefault(l => l.StartsWith(path + " "));
		return line?.Substring(path.Length + 1);
	}

	/// <summary>How many times a one-shot sound played in the whole run.</summary>
	public int Sounds(string clip)
	{
		return Regex.Matches(Output, @"\b" + clip + @" x(\d+)").Sum(m => int.Parse(m.Groups[1].Value));
	}

	public string PrefsValue(string key)
	{
		return File.ReadAllLines(PrefsFile).Select(l => l.Split('\t')).First(kv => kv[0] == key)[1];
	}
}
