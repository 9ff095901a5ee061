// Stands in for the AdColony Unity SDK (2.x static API): a video is always available and shown at once.
using System;
using System.Collections.Generic;

public class AdColony
{
	public delegate void VideoFinishedDelegate(bool ad_shown);

	public static VideoFinishedDelegate OnVideoFinished;
	public static readonly List<string> Requests = new List<string>();

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		Requests.Add("Configure");
	}

	public static bool IsVideoAvailable(string zone_id)
	{
		return true;
	}

	public static bool ShowVideoAd(string zone_id)
	{
		Requests.Add("ShowVideoAd:" + zone_id);
		if (OnVideoFinished != null)
			OnVideoFinished(true);
		return true;
	}
}
