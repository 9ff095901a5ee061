// Stands in for CloudOnce 1.x (Trollpants.CloudOnce: Cloud.Provider and its providers): a local player, always signed in;
// achievement progress kept in a local file, leaderboards in memory; cloud variables saved to and loaded from a local file
// (a load completes on the next frame, as the service answers later).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine;

namespace Trollpants.CloudOnce
{
	public static class Cloud
	{
		public static CloudProvider Provider { get; } = new CloudProvider();
		public static readonly List<string> Requests = new List<string>();

		// The cloud save and the achievement progress, in files next to the PlayerPrefs file.
		public static string StoragePath { get { return Beside("cloud.json"); } }
		public static string AchievementsPath { get { return Beside("achievements.json"); } }

		static string Beside(string file)
		{
			string dir = string.IsNullOrEmpty(Host.PlayerPrefsPath) ? AppContext.BaseDirectory : Path.GetDirectoryName(Path.GetFullPath(Host.PlayerPrefsPath));
			return Path.Combine(dir, file);
		}
	}

	public class CloudProvider
	{
		public event Action OnInitializeComplete;
		public event Action<bool> OnCloudLoadComplete;
		public event Action OnSignedIn;
		public event Action OnSignInFailed;

		/// <summary>
		/// Always true here; CloudOnce reports the actual sign-in state.
		/// </summary>
		public bool IsSignedIn { get { return true; } }
		public AchievementsProvider Achievements { get; } = new AchievementsProvider();
		public LeaderboardsProvider Leaderboards { get; } = new LeaderboardsProvider();
		public StorageProvider Storage { get; } = new StorageProvider();

		public void Initialize(bool activateCloudSave)
		{
			Cloud.Requests.Add("Initialize");
			Achievements.Load();
			// Raised synchronously here, and OnSignInFailed is never raised. In CloudOnce, sign-in
			// completes later and can fail.
			if (OnInitializeComplete != null)
				OnInitializeComplete();
			if (OnSignedIn != null)
				OnSignedIn();
		}

		internal void CloudLoadComplete(bool success)
		{
			if (OnCloudLoadComplete != null)
				OnCloudLoadComplete(success);
		}
	}

	public class AchievementsProvider
	{
		// achievement id -> progress in percent (the best reported)
		public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

		public void IncrementAchievement(string id, double progress)
		{
			double old;
			if (!Progress.TryGetValue(id, out old) || progress > old)
			{
				Progress[id] = progress;
				File.WriteAllText(Cloud.AchievementsPath, JsonSerializer.Serialize(Progress));
			}
		}

		// the player's progress as the service keeps it, read at sign-in
		internal void Load()
		{
			Progress.Clear();
			if (File.Exists(Cloud.AchievementsPath))
				foreach (KeyValuePair<string, double> kv in JsonSerializer.Deserialize<Dictionary<string, double>>(File.ReadAllText(Cloud.AchievementsPath)))
					Progress[kv.Key] = kv.Value;
		}

		public void ShowOverlay()
		{
			Cloud.Requests.Add("Achievements.ShowOverlay");
		}
	}

	public class LeaderboardsProvider
	{
		public void ShowOverlay(string id)
		{
			Cloud.Requests.Add("Leaderboards.ShowOverlay:" + id);
		}
	}

	public class StorageProvider
	{
		static PropertyInfo[] Variables
		{
			get { return typeof(CloudVariables).GetProperties(BindingFlags.Public | BindingFlags.Static); }
		}

		public void Save()
		{
			Cloud.Requests.Add("Storage.Save");
			Dictionary<string, string> data = new Dictionary<string, string>();
			foreach (PropertyInfo p in Variables)
				data[p.Name] = Convert.ToString(p.GetValue(null), CultureInfo.InvariantCulture);
			File.WriteAllText(Cloud.StoragePath, JsonSerializer.Serialize(data));
		}

		// Completes on the next frame: the variables hold the saved values when OnCloudLoadComplete is raised.
		public void Load()
		{
			Cloud.Requests.Add("Storage.Load");
			Host.NextFrame(Loaded);
		}

		void Loaded()
		{
			if (File.Exists(Cloud.StoragePath))
			{
				Dictionary<string, string> data = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Cloud.StoragePath));
				foreach (PropertyInfo p in Variables)
				{
					string value;
					if (data.TryGetValue(p.Name, out value) && value != null)
						p.SetValue(null, Convert.ChangeType(value, p.PropertyType, CultureInfo.InvariantCulture));
				}
			}
			Cloud.Provider.CloudLoadComplete(true);
		}
	}
}

namespace Trollpants.CloudOnce.Internal.Providers
{
	public class GooglePlayGamesCloudProvider
	{
		public static bool IsGuestUserDefault { get; set; }
	}
}
