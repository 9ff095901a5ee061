// The start: loads the GameLogo scene through the engine stand-in and runs the commands read from standard input
// (wait S, tap NAME, touch, pause, resume, screen, quit; see README.md). Tests drive the same methods.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Output goes to the console until Start replaces it.
	/// </summary>
	static Action<string> _out = Console.WriteLine;
	static int _urls, _requests, _events;
	static readonly Dictionary<string, double> _progress = new Dictionary<string, double>();

	public static int Main(string[] args)
	{
		string prefs = Environment.GetEnvironmentVariable("HD_PREFS");
		bool fresh = false;
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--fresh") fresh = true;
			else if (args[i] == "--prefs" && i + 1 < args.Length) prefs = args[++i];
		}
		Start(string.IsNullOrEmpty(prefs) ? "homelessdevil.prefs" : prefs, fresh, Console.WriteLine);
		string line;
		// Stops at end of input or at quit; Quit runs in both cases.
		while ((line = Console.ReadLine()) != null && Run(line)) { }
		Quit();
		return 0;
	}

	/// <summary> Starts the game on that PlayerPrefs file (deleted first when fresh): the GameLogo scene </summary>
	public static void Start(string prefsPath, bool fresh, Action<string> output)
	{
		_out = output;
		if (fresh && File.Exists(prefsPath)) File.Delete(prefsPath);
		Host.PlayerPrefsPath = Path.GetFullPath(prefsPath);
		// Removing the handler first means a repeated Start, as tests do, never subscribes twice.
		Host.SceneLoaded -= OnSceneLoaded;
		Host.SceneLoaded += OnSceneLoaded;
		AssetTable.Register();
		Host.Reset();
		// Counters start at the current counts, so only entries added from now on are printed.
		_urls = 0; _requests = Trollpants.CloudOnce.Cloud.Requests.Count; _events = GoogleAnalyticsV3.GoogleAnalytics.Events.Count; _progress.Clear();
		Host.LoadScene("GameLogo");
		// Taken after GameLogo loads, so progress set while it loads is not reported as a change.
		foreach (KeyValuePair<string, double> kv in Trollpants.CloudOnce.Cloud.Provider.Achievements.Progress) _progress[kv.Key] = kv.Value;	// held from before
	}

	static void OnSceneLoaded(string name) { _out("scene: " + name); }

	/// <summary> Runs one command line; false after quit </summary>
	public static bool Run(string line)
	{
		// Splits into at most two parts: the command and the rest of the line as its argument.
		string[] words = line.Trim().Split(new char[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "": break;
			case "wait":
				float s;
				// Invariant culture, so "wait 1.5" parses under any locale.
				if (float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out s)) Host.Wait(s);
				else _out("wait " + arg + ": not a number of seconds");
				break;
			case "tap": if (!Host.Tap(arg)) _out("tap " + arg + ": not found/disabled"); break;
			case "touch": Touch(); break;
			case "pause": Host.Pause(); break;
			case "resume": Host.Resume(); break;
			case "screen": foreach (string l in Screen()) _out(l); break;
			case "quit": return false;
			default: _out("unknown command: " + line); break;
		}
		// Runs after every command except quit.
		Recorded();
		return true;
	}

	/// <summary> What the stand-ins recorded since the last command: addresses opened, service requests, analytics events, achievement progress </summary>
	static void Recorded()
	{
		for (; _urls < Host.OpenedUrls.Count; _urls++) _out("url: " + Host.OpenedUrls[_urls]);
		for (; _requests < Trollpants.CloudOnce.Cloud.Requests.Count; _requests++) _out("cloud: " + Trollpants.CloudOnce.Cloud.Requests[_requests]);
		for (; _events < GoogleAnalyticsV3.GoogleAnalytics.Events.Count; _events++) _out("analytics: " + GoogleAnalyticsV3.GoogleAnalytics.Events[_events]);
		foreach (KeyValuePair<string, double> kv in Trollpants.CloudOnce.Cloud.Provider.Achievements.Progress)
		{
			double old;
			// Prints a key only when it is new or its value changed.
			if (_progress.TryGetValue(kv.Key, out old) && old == kv.Value) continue;
			_progress[kv.Key] = kv.Value;
			_out("achievement: " + kv.Key + " " + kv.Value.ToString("0.##", CultureInfo.InvariantCulture) + "%");
		}
	}

	/// <summary> Every active label, in hierarchy order, as "path: text" </summary>
	public static List<string> Screen()
	{
		List<string> lines = new List<string>();
		foreach (GameObject go in Host.Objects(true))
		{
			UILabel label = go.GetComponent<UILabel>();
			// Newlines are escaped so each label stays on one output line.
			if (label != null && label.enabled) lines.Add(Host.PathOf(go) + ": " + (label.text ?? "").Replace("\n", "\\n"));
		}
		return lines;
	}

	/// <summary> Presses the screen for one frame: on the first dropped item (tag ItemObject), else at the centre </summary>
	public static void Touch()
	{
		Vector3 p = new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0f);
		GameObject item = GameObject.FindWithTag("ItemObject");
		Camera cam = GPlayer.Instance != null ? GPlayer.Instance.GetMainCamera : Camera.main;
		if (item != null && cam != null)
		{
			// Viewport values from 0 to 1 are scaled to pixels: (0.25, 0.5) on an 800x480 screen
			// gives (200, 240).
			Vector3 v = cam.WorldToViewportPoint(item.transform.position);
			p = new Vector3(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height, 0f);
		}
		Host.Touch(p);
	}

	/// <summary> Leaves the game as Unity does: OnApplicationQuit to every active script, then OnDisable and OnDestroy </summary>
	public static void Quit()
	{
		Application.Quit();
		foreach (GameObject go in Host.Objects(false))
			if (go.transform.parent == null) GameObject.DestroyImmediate(go);
	}
}
