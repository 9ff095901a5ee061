// Stands in for the game's Unity Ads wrapper: a rewarded video counts as watched at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityAdsManager : MonoBehaviour
{
	public static event Action<bool, int> UnityAdsVideoCompleted;
	public static readonly List<string> Requests = new List<string>();

	static UnityAdsManager _instance;
	public static UnityAdsManager Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("UnityAdsManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<UnityAdsManager>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
			_instance = this;
	}

	public void ShowUnityAdsVedio(int index)
	{
		Requests.Add("ShowUnityAdsVedio:" + index);
		if (UnityAdsVideoCompleted != null)
			UnityAdsVideoCompleted(true, index);
	}
}
