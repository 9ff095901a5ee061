// Stands in for the Google Analytics wrapper's GAEvent: making an event records its category and action.
using System;
using System.Collections.Generic;

namespace GoogleAnalyticsV3
{
	public class GAEvent
	{
		public static readonly List<string> Requests = new List<string>();

		public GAEvent(string category, string action)
		{
			Requests.Add(category + "/" + action);
		}
	}
}
