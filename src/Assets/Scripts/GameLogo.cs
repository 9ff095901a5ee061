/*
 * Drives the startup logo scene. It prepares purchases and saved information, picks 40 or 30
 * frames per second, sets up ads and starts cloud sign-in. A small state machine in Update then
 * plays the logo sound, asks a remote server for ad switches and loads the next scene. m_state 0
 * waits for the sound cue, 1 counts to three seconds, and 2 means loading has begun. GamePrologue
 * is loaded only until its PlayerPrefs key exists; that scene writes the key when it is disabled.
 */
using UnityEngine;
using Trollpants.CloudOnce;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using GoogleAnalyticsV3;

public class GameLogo : GameBasic {

	public Camera[]	m_cameras;
	public GameObject m_objAdmob;

	float m_timer;
	int m_state;
	bool m_started;

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	void OnApplicationFocus(bool focus) {
		if(focus) {
		}
	}
	
	void Awake() {
		GameDefine.Define.Instance.init_purchase();
		GameDefine.Define.Instance.read_information();
		Application.targetFrameRate = GameDefine.Define._enablequality ? 40 : 30;
	}

	void Start () {
		GameDefine.Define.Instance.SubmitScreenRatio(m_cameras);
		GameDefine.Define.Instance.SendGoogleAnalytics(new GAEvent("GAME_ACTION", "GameLogo"));
		if(m_objAdmob != null) {
			AdMobManager._isForceDisableBanner = true;
			m_objAdmob.SetActive(true);
		}
		Vungle.init ("VUNGLE_ANDROID_APP_ID", "VUNGLE_IOS_APP_ID", string.Empty);

		//인터넷접속이 안되면 30%광고가 동작하는 문제가 있어서 예외처리
		if(Application.internetReachability == NetworkReachability.NotReachable) {
			GameDefine.Define._isEnableVideo = GameDefine.Define._isEnableBanner = false;
		}
	}
	void OnEnable() {
		// Handlers are attached before Initialize so no callback is missed. OnDisable detaches the
		// same four, and sign-in failure goes to the same empty handler as success.
		Cloud.Provider.OnInitializeComplete += OnInitializeComplete;
		Cloud.Provider.OnCloudLoadComplete += OnCloudLoadComplete;
		Cloud.Provider.OnSignedIn += OnSignedIn;
		Cloud.Provider.OnSignInFailed += OnSignedIn;
		Cloud.Provider.Initialize(true);
	}

	void OnDisable() {
		Cloud.Provider.OnInitializeComplete -= OnInitializeComplete;
		Cloud.Provider.OnCloudLoadComplete -= OnCloudLoadComplete;
		Cloud.Provider.OnSignedIn -= OnSignedIn;
		Cloud.Provider.OnSignInFailed -= OnSignedIn;
	}

	void OnInitializeComplete() {
		Trollpants.CloudOnce.Internal.Providers.GooglePlayGamesCloudProvider.IsGuestUserDefault = false;
	}

	void OnCloudLoadComplete(bool result) {
	}

	void OnSignedIn() {
	}

	void NextScene() {
		// When offline, the state moves on at once with the timer near 0.1, so the load follows
		// about 2.9 seconds later. When online, the request callback advances the state instead.
		if(!CheckResourceSign())
			m_state = 1;
	}

	void TestNext() {
		m_state = 1;
		// Starting the timer at 2.5 makes the three-second check fire about half a second later.
		m_timer = 2.5f;
		if(m_objAdmob != null) {
			AdMobManager.Instance.initializeAdMob();
		}
	}
	
	void Update () {
		float oldTimer = m_timer;
		m_timer += Time.smoothDeltaTime;
		if(m_state == 0) {
			// Comparing the old and new timer fires each threshold exactly once, on the frame it
			// is crossed.
			if(oldTimer < 0.1f && m_timer >= 0.1f) {
				AudioManager.Instance.PlayAudioClip(m_audioClips[0]);
				NextScene();
			}
		} else if(m_state == 1) {
			if(oldTimer < 3.0f && m_timer >= 3.0f) {
				m_state = 2;
				if(PlayerPrefs.HasKey("GamePrologue") == false) {
					AutoFade.LoadLevel("GamePrologue", 0.5f, 0.5f, Color.black);
				} else {
					AutoFade.LoadLevel("GameRuns", 0.5f, 0.5f, Color.black);
				}
			}
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////
	
	bool CheckResourceSign() {
		if(Application.internetReachability == NetworkReachability.NotReachable) return false;

		WWWForm form = new WWWForm();
		form.AddField("deviceType", (int)GameDefine.Define._OSType);
		form.AddField("gameName", "HomelessDevil");
		form.AddField("buildNo", 100);
		WWW www = new WWW("http://resources.example/moregame/ResourceCheck.php", form);
		StartCoroutine(ResourceCheckCallback(www));
		return true;
	}

	IEnumerator ResourceCheckCallback(WWW www) {
		yield return www;
		// The body is decrypted before the error is checked. Success needs no error and text
		// containing result. Either way the state becomes 1 with the timer reset, so the load
		// comes three seconds after the reply.
		string strJson = AESEncryption.AES_decrypt(www.text);
		if(www.error == null && strJson.Contains("result")) {
			JSONNode node = JSON.Parse(strJson);

			GameDefine.Define._isEnableBanner = Convert.ToBoolean((string)node["banner"]);
			GameDefine.Define._isEnableVideo = Convert.ToBoolean((string)node["video"]);
			// Banners stay off on screens smaller than the ad manager's minimum size, or when a
			// purchase is recorded.
			if(Screen.width < AdMobManager.Instance.m_minScreenWidth || Screen.height < AdMobManager.Instance.m_minScreenHeight || GameDefine.Define._ispurchase > 0)
				GameDefine.Define._isEnableBanner = false;
			if(m_objAdmob != null) {
				AdMobManager.Instance.initializeAdMob();
			}
			m_state = 1;
			m_timer = 0.0f;
		} else {
			m_state = 1;
			m_timer = 0.0f;
		}
	}

	//////////////////////////////////////////////////////////////////////////////////////////////////////////////////

	public override void did_fade_end() {
	}
}
