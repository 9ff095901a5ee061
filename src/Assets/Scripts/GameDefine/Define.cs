// The game's global state (saved in PlayerPrefs), its options and the shared UI, store and platform helpers.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using GoogleAnalyticsV3;

namespace GameDefine
{
	/// <summary>
	/// Instance methods hang off a lazily created singleton, but the saved state lives in static
	/// fields; only m_earnedCoin belongs to the instance.
	/// </summary>
	public class Define
	{
		public delegate void voidDelegate();

		static Define m_instance;
		public static Define Instance
		{
			get
			{
				if (m_instance == null) m_instance = new Define();
				return m_instance;
			}
		}

		/// <summary>
		/// Seeds _arrInAppProducts; init_purchase also uses it to refill that list when it is
		/// empty.
		/// </summary>
		static readonly string[] _products = { "homelessdevil_stone_01", "homelessdevil_stone_02", "homelessdevil_stone_03", "homelessdevil_stone_04" };

		// Saved game state (new-game defaults).
		public static AntiHackInt _stage = new AntiHackInt(0);
		/// <summary>
		/// The initial values act as new-game defaults because each read falls back to the current
		/// value when its key is missing; e.g. a fresh install keeps _attackLv at 1.
		/// </summary>
		public static AntiHackLong _coin = new AntiHackLong(0);
		public static AntiHackInt _stoneCount = new AntiHackInt(0);
		public static AntiHackInt _sealCount = new AntiHackInt(0);
		public static AntiHackInt _evolutionLv = new AntiHackInt(0);
		public static AntiHackInt _attackLv = new AntiHackInt(1);
		public static AntiHackInt _healthLv = new AntiHackInt(1);
		public static AntiHackInt _attSklLv = new AntiHackInt(1);
		public static AntiHackIntArray _seoulCount = new AntiHackIntArray(3);
		public static AntiHackIntArray _abilityLv = new AntiHackIntArray(10);
		public static AntiHackIntArray _armyLv = new AntiHackIntArray(14);
		/// <summary>
		/// The first two colleague slots start marked 1 and the other two 0.
		/// </summary>
		public static AntiHackIntArray _armyslotbuy = NewArray(new int[] { 1, 1, 0, 0 });
		public static AntiHackIntArray _armyslotidnr = new AntiHackIntArray(4);
		public static AntiHackInt _invenCount = new AntiHackInt(15);
		public static AntiHackInt _pendant = new AntiHackInt(0);
		public static AntiHackInt _ring = new AntiHackInt(0);
		public static AntiHackInt _talent = new AntiHackInt(0);
		public static AntiHackInt _questNumLv = new AntiHackInt(0);
		public static AntiHackInt _itemIdleTimeLv = new AntiHackInt(0);
		public static AntiHackInt _isReviewed = new AntiHackInt(0);
		public static AntiHackInt _sealIncreaseLv = new AntiHackInt(0);
		public static AntiHackLong _curHP = new AntiHackLong(0);
		public static int _ispurchase = 0;

		// Options.
		public static bool _enablemusic = true;
		public static bool _enablesound = true;
		public static bool _enablealarm = true;
		public static bool _enablespeech = true;
		public static bool _enablequality = true;
		public static int _language = 0;

		// Runtime flags and configuration (not saved).
		public static bool _isPause = false;
		public static bool _isEnableBanner = true;
		public static bool _isEnableVideo = true;
		public static eTYPE_OS _OSType = eTYPE_OS.ANDROID;
		public static List<string> _arrInAppProducts = new List<string>(_products);

		const string PackageName = "com.example.homelessdevil";
		/// <summary>
		/// Prefix of every PlayerPrefs key. The suffixes CA..CW belong to ReadOrWrite, CX..CZ to
		/// the bag and skill times, and DA..DF to the options, so a new value needs an unused
		/// suffix.
		/// </summary>
		const string KeyHead = "CggI_tXHmwoQAh";

		/// <summary>
		/// Gold added through AddCoin since the last SendCoinAchievement; it is never saved.
		/// </summary>
		long m_earnedCoin;

		static AntiHackIntArray NewArray(int[] values)
		{
			AntiHackIntArray arr = new AntiHackIntArray(values.Length);
			arr.SetAt(values);
			return arr;
		}

		#region save

		/// <summary>
		/// Values load before the bag and the skill times. A bag that throws while parsing is
		/// skipped so loading goes on, and skill times are only parsed when stored.
		/// </summary>
		public void read_information()
		{
			_isPause = false;
			ReadOrWrite(false);

			string inven = ReadString(KeyHead + "CX");
			if (inven.Length > 0)
			{
				try { AccessoryManager.Instance.fromJsonString(inven); }
				catch (Exception) { }
			}

			string cool = ReadString(KeyHead + "CY");
			if (cool.Length > 0) SkillManager.Instance.FromJsonStringCooltime(cool);
			string keep = ReadString(KeyHead + "CZ");
			if (keep.Length > 0) SkillManager.Instance.FromJsonStringKeeptime(keep);
		}

		public void save_information()
		{
			ReadOrWrite(true);

			// An empty bag or quest list means not loaded yet: keep what is stored.
			if (AccessoryManager.Instance.GetItems.Count > 0)
				WriteString(KeyHead + "CX", AccessoryManager.Instance.toJsonString());
			if (GameRuns.Instance != null && GameRuns.Instance.m_panelMain != null && GameRuns.Instance.m_panelMain.CurrentQuest.Count > 0)
				GameRuns.Instance.m_panelMain.SaveMissionData();
			save_information_skilltime();

			PlayerPrefs.Save();
		}

		public void save_information_skilltime()
		{
			WriteString(KeyHead + "CY", SkillManager.Instance.ToJsonStringCooltime());
			WriteString(KeyHead + "CZ", SkillManager.Instance.ToJsonStringKeeptime());
		}

		public void read_option()
		{
			// Booleans are stored as "1"/"0"; any nonzero number reads as on, and a missing or
			// unparsable value keeps the current setting.
			_enablemusic = ReadLong(KeyHead + "DA", _enablemusic ? 1 : 0) != 0;
			_enablesound = ReadLong(KeyHead + "DB", _enablesound ? 1 : 0) != 0;
			_enablealarm = ReadLong(KeyHead + "DC", _enablealarm ? 1 : 0) != 0;
			_enablespeech = ReadLong(KeyHead + "DD", _enablespeech ? 1 : 0) != 0;
			_enablequality = ReadLong(KeyHead + "DE", _enablequality ? 1 : 0) != 0;
			_language = (int)ReadLong(KeyHead + "DF", _language);
			// An index outside 0..3 falls back to 0, which SettingLanguage maps to English.
			if (_language < 0 || _language > 3) _language = 0;
			SettingLanguage();
		}

		public void save_option()
		{
			WriteString(KeyHead + "DA", _enablemusic ? "1" : "0");
			WriteString(KeyHead + "DB", _enablesound ? "1" : "0");
			WriteString(KeyHead + "DC", _enablealarm ? "1" : "0");
			WriteString(KeyHead + "DD", _enablespeech ? "1" : "0");
			WriteString(KeyHead + "DE", _enablequality ? "1" : "0");
			WriteString(KeyHead + "DF", _language.ToString());
			PlayerPrefs.Save();
		}

		// Store products; the purchase flag only comes back from the save, nothing is granted here.
		public void init_purchase()
		{
			if (_arrInAppProducts.Count == 0) _arrInAppProducts.AddRange(_products);
			// CW is the same key ReadOrWrite uses for this flag.
			_ispurchase = (int)ReadLong(KeyHead + "CW", _ispurchase);
		}

		// Every saved value under its key: read_information reads this list, save_information writes it.
		static void ReadOrWrite(bool write)
		{
			// Reading and writing share this one list, so a value added here is saved and loaded
			// under the same key in both directions.
			Int(write, "CA", ref _stage);
			Long(write, "CB", ref _coin);
			Int(write, "CC", ref _stoneCount);
			Int(write, "CD", ref _sealCount);
			Int(write, "CE", ref _evolutionLv);
			Int(write, "CF", ref _attackLv);
			Int(write, "CG", ref _healthLv);
			Int(write, "CH", ref _attSklLv);
			IntArray(write, "CI", _seoulCount);
			IntArray(write, "CJ", _abilityLv);
			IntArray(write, "CK", _armyLv);
			IntArray(write, "CL", _armyslotbuy);
			IntArray(write, "CM", _armyslotidnr);
			Int(write, "CN", ref _invenCount);
			Int(write, "CO", ref _pendant);
			Int(write, "CP", ref _ring);
			Int(write, "CQ", ref _talent);
			Int(write, "CR", ref _questNumLv);
			Int(write, "CS", ref _itemIdleTimeLv);
			Int(write, "CT", ref _isReviewed);
			Int(write, "CU", ref _sealIncreaseLv);
			Long(write, "CV", ref _curHP);
			if (write) WriteString(KeyHead + "CW", _ispurchase.ToString());
			else _ispurchase = (int)ReadLong(KeyHead + "CW", _ispurchase);
		}

		/// <summary>
		/// ref is needed because AntiHackInt is a struct; without it the read would change a copy
		/// and the static field would keep its old value. The (int) cast keeps only the low 32 bits
		/// of a stored number outside the int range.
		/// </summary>
		static void Int(bool write, string key, ref AntiHackInt value)
		{
			if (write) WriteString(KeyHead + key, value.Int.ToString());
			else value.Int = (int)ReadLong(KeyHead + key, value.Int);
		}

		static void Long(bool write, string key, ref AntiHackLong value)
		{
			if (write) WriteString(KeyHead + key, value.Long.ToString());
			else value.Long = ReadLong(KeyHead + key, value.Long);
		}

		/// <summary>
		/// No ref is needed because the array is a class. A missing key gives "", and SetArray then
		/// leaves the defaults unchanged.
		/// </summary>
		static void IntArray(bool write, string key, AntiHackIntArray value)
		{
			if (write) WriteString(KeyHead + key, value.ToJsonString());
			else value.SetArray(ReadString(KeyHead + key));
		}

		/// <summary>
		/// A missing key returns "" without decrypting; PushEncryptor.Decrypt also yields "" for
		/// text that isn't Base64.
		/// </summary>
		static string ReadString(string key)
		{
			return PlayerPrefs.HasKey(key) ? PushEncryptor.Decrypt(PlayerPrefs.GetString(key)) : "";
		}

		/// <summary>
		/// Empty or non-numeric text returns defaultValue; e.g. a missing CF key leaves _attackLv
		/// at its current 1.
		/// </summary>
		static long ReadLong(string key, long defaultValue)
		{
			long v;
			return long.TryParse(ReadString(key), out v) ? v : defaultValue;
		}

		static void WriteString(string key, string value)
		{
			PlayerPrefs.SetString(key, PushEncryptor.Encrypt(value));
		}

		#endregion

		#region ui

		public void AddClickEventListener(GameObject go, UIEventListener.VoidDelegate callback)
		{
			if (go == null) return;
			// Assigning onClick replaces any earlier click handler instead of adding to it.
			UIEventListener.Get(go).onClick = callback;
		}

		// Enables or disables the click (the BoxCollider) and the greyed look of a button.
		public void SetButtonEnable(GameObject go, bool enable)
		{
			if (go == null) return;
			BoxCollider box = go.GetComponent<BoxCollider>();
			// The collider is added when missing so that the enable flag always has something to
			// switch.
			if (box == null) box = go.AddComponent<BoxCollider>();
			box.enabled = enable;
			Color c = enable ? Color.white : Color.gray;
			// includeInactive true greys hidden children as well, so they match when later shown.
			foreach (UISprite s in go.GetComponentsInChildren<UISprite>(true)) s.color = c;
			foreach (UILabel l in go.GetComponentsInChildren<UILabel>(true)) l.color = c;
		}

		public void UpdateButtonEnable(GameObject go, bool enable)
		{
			SetButtonEnable(go, enable);
		}

		// Fits the cameras to the 720x1280 design: bars on the sides of a wider screen, above and below on a taller one.
		public void SubmitScreenRatio(Camera[] cameras)
		{
			if (cameras == null) return;
			// The screen aspect is divided by the design aspect. A 1080x2400 screen gives
			// 0.45/0.5625 = 0.8, a rect at y 0.1 of height 0.8. A 1920x1080 screen gives about
			// 3.16, a width of 0.316 at x 0.342. A ratio of exactly 1 fills the screen.
			float ratio = ((float)Screen.width / Screen.height) / (720f / 1280f);
			Rect rect = ratio > 1f ? new Rect((1f - 1f / ratio) / 2f, 0f, 1f / ratio, 1f) : new Rect(0f, (1f - ratio) / 2f, 1f, ratio);
			foreach (Camera cam in cameras)
				if (cam != null) cam.rect = rect;
		}

		public void setPosition(Transform t, float x, float y)
		{
			t.localPosition = new Vector3(x, y, t.localPosition.z);
		}

		public void SettingLanguage()
		{
			string[] names = { "English", "Korean", "Chinese", "Japanese" };
			Localization.language = names[(_language >= 0 && _language < names.Length) ? _language : 0];
		}

		#endregion

		#region game

		public eBuffType GetTalentType()
		{
			// _talent packs the buff type into the upper 16 bits and its points into the lower 16;
			// e.g. 0x00050064 is type 5 (Critical_Percent) with 100 points.
			return (eBuffType)(_talent.Int >> 16);
		}

		public int GetTalentPoint()
		{
			return _talent.Int & 0xFFFF;
		}

		// The gold is also stored at once, so a picked-up coin survives quitting before the next save.
		public void AddCoin(long coin)
		{
			_coin.Long += coin;
			m_earnedCoin += coin;
			WriteString(KeyHead + "CB", _coin.Long.ToString());
		}

		// Reports the gold earned since the last report to the gold achievement chain.
		public void SendCoinAchievement()
		{
			if (m_earnedCoin <= 0 || AchievementManager.Instance == null) return;
			// At most int.MaxValue is reported and the counter is reset to 0 anyway; e.g.
			// 3,000,000,000 earned reports 2147483647 and the rest is dropped.
			int add = (int)Math.Min(m_earnedCoin, int.MaxValue);
			m_earnedCoin = 0;
			AchievementManager.Instance.IncrementAchievement(Trollpants.CloudOnce.Achievements.Collect5000Gold.ID, add);
		}

		public TimeSpan DeltaTime(long fromBinary, long toBinary)
		{
			// Both arguments are DateTime.ToBinary values; the result is negative when toBinary is
			// the earlier time.
			return DateTime.FromBinary(toBinary) - DateTime.FromBinary(fromBinary);
		}

		#endregion

		#region platform

		public void ConnectReviewPage()
		{
			ConnectReviewPage_Android(PackageName);
		}

		public void ConnectReviewPage_Android(string packageName)
		{
			Application.OpenURL("market://details?id=" + packageName);
		}

		public void SendGoogleAnalytics(GAEvent ev)
		{
			GoogleAnalytics.LogEvent(ev);
		}

		public bool GetImageFromLocal(string url, out Texture2D tex)
		{
			// Returns false with a null texture when no file exists for the URL, otherwise true
			// with a new 4x4 RGBA32 texture.
			tex = null;
			if (!File.Exists(ImagePath(url))) return false;
			tex = new Texture2D(4, 4, TextureFormat.RGBA32, false);
			return true;
		}

		public void SaveImageToLocal(string url, Texture2D tex)
		{
			if (tex == null) return;
			string path = ImagePath(url);
			// CreateDirectory makes the MoreGame folder when it is missing and does nothing when
			// it exists.
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllBytes(path, new byte[0]);
		}

		static string ImagePath(string url)
		{
			// Each character that is invalid in a file name splits the URL, and the pieces are
			// joined with "_"; e.g. "a/b.png" becomes "a_b.png".
			string name = string.Join("_", url.Split(Path.GetInvalidFileNameChars()));
			return Path.Combine(Application.persistentDataPath, "MoreGame", name);
		}

		#endregion
	}
}
