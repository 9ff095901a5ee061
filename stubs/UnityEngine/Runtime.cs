// Stand-in for Unity's runtime services: Time, PlayerPrefs, Resources, Application, Screen, Input, WWW, Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class Time
	{
		internal static double _time;
		internal static int _frame;
		internal static float _dt = 1f / 30f;
		/// <summary>
		/// Always returns the fixed step held in _dt, a thirtieth of a second unless it is changed.
		/// Unity measures the real time of the last frame instead. smoothDeltaTime returns the same
		/// fixed value here.
		/// </summary>
		public static float deltaTime { get { return _dt; } }
		public static float smoothDeltaTime { get { return _dt; } }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> _data;
		static Dictionary<string, string> Data { get { if (_data == null) Load(); return _data; } }

		internal static void Load()
		{
			_data = new Dictionary<string, string>();
			string p = Host.PlayerPrefsPath;
			if (string.IsNullOrEmpty(p) || !File.Exists(p)) return;
			foreach (string line in File.ReadAllLines(p, Encoding.UTF8))
			{
				int t = line.IndexOf('\t');
				if (t > 0) _data[Unescape(line.Substring(0, t))] = Unescape(line.Substring(t + 1));
			}
		}
		public static void Save()
		{
			string p = Host.PlayerPrefsPath;
			if (string.IsNullOrEmpty(p) || _data == null) return;
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in _data) sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			string dir = Path.GetDirectoryName(Path.GetFullPath(p));
			if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
			File.WriteAllText(p, sb.ToString(), new UTF8Encoding(false));
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length) { char c = s[++i]; sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}
		/// <summary>
		/// Every Set writes the whole file at once. Unity keeps changes in memory until Save or
		/// quitting.
		/// </summary>
		static void Set(string key, string v) { Data[key] = v; Save(); }

		public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key, int defaultValue)
		{
			string s; int v;
			return Data.TryGetValue(key, out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out v) ? v : defaultValue;
		}
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { string s; return Data.TryGetValue(key, out s) ? s : defaultValue; }
		public static bool HasKey(string key) { return Data.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
	}

	public static class Resources
	{
		public static Object Load(string path) { return Host.LoadResource(path, null); }
		public static T Load<T>(string path) where T : Object { return Host.LoadResource(path, typeof(T)) as T; }
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, Korean = 23, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static string persistentDataPath { get { return Path.GetDirectoryName(Path.GetFullPath(Host.PlayerPrefsPath ?? "prefs.txt")); } }
		public static void LoadLevel(string name) { Host.LoadScene(name); }
		public static void OpenURL(string url) { Host.OpenUrl(url); }
		public static void Quit() { Host.Broadcast("OnApplicationQuit", null, false); }
	}

	public static class Screen
	{
		/// <summary>
		/// The size is fixed at 720 by 1280 here. Unity reports the real screen size.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
		public static int sleepTimeout { get; set; }
	}
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Input
	{
		internal static bool _down;
		internal static Vector3 _pos;
		public static Vector3 mousePosition { get { return _pos; } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
	}

	public sealed class WWWForm
	{
		internal readonly Dictionary<string, string> m_fields = new Dictionary<string, string>();
		public void AddField(string fieldName, string value) { m_fields[fieldName] = value; }
		public void AddField(string fieldName, int i) { m_fields[fieldName] = i.ToString(CultureInfo.InvariantCulture); }
	}
	public sealed class WWW : IDisposable
	{
		readonly int m_readyFrame;
		string m_text, m_error;
		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			m_readyFrame = Time._frame + 1;
			// No request is sent. Only URLs containing one of two script names map to files under
			// Web, and any other URL gives the error. Unity fetches the URL instead.
			string file = url == null ? null : url.Contains("ResourceCheck.php") ? "ResourceCheck.txt" : url.Contains("GameLinker.php") ? "GameLinker.txt" : null;
			string path = file == null ? null : Path.Combine(AppContext.BaseDirectory, "Web", file);
			if (path != null && File.Exists(path)) m_text = File.ReadAllText(path).Trim();
			else m_error = "Could not resolve host";
		}
		public string url { get; private set; }
		public bool isDone { get { return Time._frame >= m_readyFrame; } }
		public string error { get { return isDone ? m_error : null; } }
		public string text { get { return isDone && m_error == null ? m_text : ""; } }
		public void LoadImageIntoTexture(Texture2D tex) { }
		public void Dispose() { }
	}

	public static class Debug
	{
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GameCenterPlatform
	{
		public static void ResetAllAchievements(Action<bool> callback) { if (callback != null) callback(true); }
	}
}
