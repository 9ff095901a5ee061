// Stands in for the Google Analytics wrapper: GAEvent holds a category and an action; GoogleAnalytics records each
// event it is sent as "CATEGORY/ACTION".
using System;
using System.Collections.Generic;

namespace GoogleAnalyticsV3
{
	public class GAEvent
	{
		public string Category { get; private set; }
		public string Action { get; private set; }

		public GAEvent(string category, string action)
		{
			Category = category;
			Action = action;
		}
	}

	public static class GoogleAnalytics
	{
		public static readonly List<string> Events = new List<string>();

		public static void LogEvent(GAEvent ev)
		{
			Events.Add(ev.Category + "/" + ev.Action);
		}
	}
}
