// Stands in for the Vungle Unity plugin (legacy static API): an ad is always available and watched to the end at once.
using System;
using System.Collections.Generic;

public class AdFinishedEventArgs : EventArgs
{
}

public class Vungle
{
	public static event Action<AdFinishedEventArgs> onAdFinishedEvent;
	public static readonly List<string> Requests = new List<string>();

	public static void init(string androidAppId, string iosAppId, string winAppId)
	{
		Requests.Add("init");
	}

	/// <summary>
	/// Always true here, while the Vungle plugin reports whether an ad is ready to play.
	/// </summary>
	public static bool isAdvertAvailable()
	{
		return true;
	}

	public static void playAdWithOptions(Dictionary<string, object> options)
	{
		Requests.Add("playAdWithOptions");
		if (onAdFinishedEvent != null)
			onAdFinishedEvent(new AdFinishedEventArgs());
	}
}
