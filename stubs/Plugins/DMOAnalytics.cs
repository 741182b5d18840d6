// Plain stand-in for the Cytera DMOAnalytics service: each event is printed as one line with its context, written from the game's callers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cytera.DMOAnalytics
{
	public class DMOAnalytics
	{
		static readonly DMOAnalytics shared = new DMOAnalytics();

		public static DMOAnalytics SharedAnalytics { get { return shared; } }

		public void LogEvent(string eventName) { Debug.Log("Analytics: " + eventName); }
		public void LogAnalyticsEventWithContext(string eventName, Dictionary<string, object> context)
		{
			var pairs = context == null ? new string[0] : context.Select(p => p.Key + "=" + p.Value).ToArray();
			Debug.Log("Analytics: " + eventName + (pairs.Length > 0 ? " " + string.Join(" ", pairs) : ""));
		}
	}
}
