// Stands in for the game's AdMob wrapper (banner and full-page ads): requests are only recorded.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdMobManager : MonoBehaviour
{
	public static bool _isForceDisableBanner;
	public static readonly List<string> Requests = new List<string>();

	public int m_minScreenWidth = 320;
	public int m_minScreenHeight = 480;

	static AdMobManager _instance;
	public static AdMobManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("AdMobManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AdMobManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	public void initializeAdMob()
	{
		Requests.Add("initializeAdMob");
	}

	public void ShowFullPageAd()
	{
		Requests.Add("ShowFullPageAd");
	}
}
