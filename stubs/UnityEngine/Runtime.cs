// Stand-in for UnityEngine's runtime services: Time, Debug, Resources (files under Resources/), Sprite,
// AudioClip, AudioSource (prints what plays), SpriteRenderer, 2D physics bodies and colliders,
// PlayerPrefs in a file, Application, Screen, Input, SystemInfo, yield instructions and SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine("log: " + message); }
		public static void LogWarning(object message) { Console.WriteLine("warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public static class Resources
	{
		static string _root;

		/// <summary>The Resources/ folder: the nearest one above the working folder or the program.</summary>
		public static string Root
		{
			get
			{
				if (_root != null) return _root;
				foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				{
					for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
					{
						string p = Path.Combine(d.FullName, "Resources");
						if (Directory.Exists(p)) return _root = p;
					}
				}
				return _root = "Resources";
			}
		}

		public static Object Load(string path, Type type = null)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path));
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
			{
				bool audio = file.EndsWith(".wav") || file.EndsWith(".ogg");
				if (type == typeof(Sprite) || (type == null && !audio)) return new Sprite { name = Path.GetFileName(path) };
				return new AudioClip { name = Path.GetFileName(path) };
			}
			return null;
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;

		/// <summary>One-shot sounds counted by clip name; the start prints and clears them.</summary>
		public static readonly SortedDictionary<string, int> OneShots = new SortedDictionary<string, int>();

		public void Play() { Console.WriteLine("music: play " + (clip ? clip.name : "none")); }

		public void Stop() { Console.WriteLine("music: stop"); }

		public void PlayOneShot(AudioClip sound, float volumeScale = 1f)
		{
			string n = sound ? sound.name : "none";
			int count;
			OneShots.TryGetValue(n, out count);
			OneShots[n] = count + 1;
		}
	}

	public class SpriteRenderer : Behaviour
	{
		public Sprite sprite;
	}

	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public float gravityScale = 1f;
		public Vector2 velocity;

		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
		{
			// The mode is ignored and no mass is used, so every force acts as an impulse on unit
			// mass. In Unity, Force mode scales by the physics step and the mass.
			velocity = new Vector2(velocity.x + force.x, velocity.y + force.y);
		}

		internal void Step(float dt)
		{
			velocity.y -= 9.81f * gravityScale * dt;
			transform.position = transform.position + (Vector3)(velocity * dt);
		}
	}

	/// <summary>A box collider: offset and size in the object's scale.</summary>
	public class Collider2D : Behaviour
	{
		public Vector2 offset;
		public Vector2 size = new Vector2(0.1f, 0.1f);

		internal bool Overlaps(Collider2D other)
		{
			Vector3 s1 = transform.lossyScale, s2 = other.transform.lossyScale;
			Vector3 p1 = transform.position, p2 = other.transform.position;
			float x1 = p1.x + offset.x * Math.Abs(s1.x), y1 = p1.y + offset.y * Math.Abs(s1.y);
			float x2 = p2.x + other.offset.x * Math.Abs(s2.x), y2 = p2.y + other.offset.y * Math.Abs(s2.y);
			return Math.Abs(x1 - x2) * 2 < size.x * Math.Abs(s1.x) + other.size.x * Math.Abs(s2.x)
				&& Math.Abs(y1 - y2) * 2 < size.y * Math.Abs(s1.y) + other.size.y * Math.Abs(s2.y);
		}
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> _values;

		/// <summary>The file the keys live in; the start chooses it.</summary>
		public static string FilePath = "PlayerPrefs.prefs";

		static Dictionary<string, string> Values
		{
			get
			{
				if (_values != null) return _values;
				_values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) _values[line.Substring(0, tab)] = line.Substring(tab + 1);
					}
				}
				return _values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static int GetInt(string key)
		{
			string v;
			int i;
			return Values.TryGetValue(key, out v) && int.TryParse(v, out i) ? i : 0;
		}

		public static float GetFloat(string key)
		{
			string v;
			float f;
			return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0f;
		}

		public static string GetString(string key)
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : "";
		}

		public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }

		public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void SetString(string key, string value) { Values[key] = value; }

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> kv in Values) lines.Add(kv.Key + "\t" + kv.Value);
			lines.Sort(StringComparer.Ordinal);
			File.WriteAllLines(FilePath, lines);
		}
	}

	public enum SystemLanguage { English, Korean }

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			get
			{
				string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
				// This reads LANG and knows only Korean and English; Unity reports the device
				// language.
				return lang.StartsWith("ko") ? SystemLanguage.Korean : SystemLanguage.English;
			}
		}

		public static void Quit()
		{
			Console.WriteLine("application: quit");
			Engine.QuitRequested = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size, unlike Unity, which reports the real screen.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		static bool _escape, _escapeNext;

		/// <summary>The start's back command: the key is down in the next frame.</summary>
		public static void PressBack() { _escapeNext = true; }

		public static bool GetKeyDown(KeyCode key) { return _escape; }

		internal static void BeginFrame()
		{
			_escape = _escapeNext;
			_escapeNext = false;
		}

		internal static void EndFrame() { _escape = false; }
	}

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Desktop"; } }
	}

	public class WaitForSeconds
	{
		public readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForFixedUpdate
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The scene is swapped at the end of the frame.</summary>
		public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
	}
}
