// Stands in for the Google Analytics wrapper's GAEvent: making an event records its category and action.
using System;
using System.Collections.Generic;

namespace GoogleAnalyticsV3
{
	public class GAEvent
	{
		public static readonly List<string> Requests = new List<string>();

		public string category;
		public string action;

		public GAEvent(string category, string action)
		{
			this.category = category;
			this.action = action;
			Requests.Add(category + "/" + action);
		}
	}
}
