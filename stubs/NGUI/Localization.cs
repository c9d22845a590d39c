// Stand-in for NGUI's Localization and UILocalize: rows of Resources/Localization.csv (KEY,English,Korean);
// an active UILocalize with a key shows its row when it starts and whenever the language changes.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> _rows;
	static string[] _languages;
	static string _language = "English";

	public static string language
	{
		get { return _language; }
		set
		{
			_language = value;
			foreach (UILocalize loc in UILocalize.All.ToArray())
				if (loc && loc.gameObject.activeInHierarchy) loc.OnLocalize();
		}
	}

	/// <summary>The text of a key in the current language, or the key itself when it is missing.</summary>
	public static string Get(string key)
	{
		if (_rows == null) Load();
		string[] row;
		int col = Array.IndexOf(_languages, _language);
		if (key != null && _rows.TryGetValue(key, out row) && col > 0 && col < row.Length) return row[col];
		return key;
	}

	static void Load()
	{
		_rows = new Dictionary<string, string[]>();
		_languages = new string[0];
		string path = Path.Combine(Resources.Root, "Localization.csv");
		if (!File.Exists(path)) return;
		string[] lines = File.ReadAllLines(path);
		_languages = lines[0].Split(',');
		for (int i = 1; i < lines.Length; ++i)
		{
			string[] row = lines[i].Split(',');
			if (row.Length > 1) _rows[row[0]] = row;
		}
	}
}

public class UILocalize : MonoBehaviour
{
	internal static readonly List<UILocalize> All = new List<UILocalize>();

	public string key;
	bool _started;

	/// <summary>Sets the label's text.</summary>
	public string value
	{
		set
		{
			UILabel label = GetComponent<UILabel>();
			if (label != null) label.text = value;
		}
	}

	void Start()
	{
		_started = true;
		All.RemoveAll(l => !l);
		All.Add(this);
		OnLocalize();
	}

	void OnEnable()
	{
		OnLocalize();
	}

	internal void OnLocalize()
	{
		if (_started && !string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}
