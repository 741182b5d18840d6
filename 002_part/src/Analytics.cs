using UnityEngine;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Cytera.DMOAnalytics;

public class Analytics : MonoBehaviour {
#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern int _isEmailCaptureServiceAvailable();
#endif // UNITY_IPHONE
	
#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern void _etceteraShowCyteraEmailCapture();
#endif // UNITY_IPHONE
	
	public static void DMOAnalyticsTimedEvent(string eventString, float time)
	{
		Dictionary<string, object> analyticsContext = new Dictionary<string, object>();
		analyticsContext.Add("player_id", string.Empty);
		analyticsContext.Add("location", eventString);
		analyticsContext.Add("elapsed_time", time.ToString());
			
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		
		DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("timing", analyticsContext);
	}
	
	public static void DMOAnalyticsSimpleEvent(string eventString)
	{
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		
		DMOAnalytics.SharedAnalytics.LogEvent(eventString);
	}
	
	public static void DMOAnalyticsPageView(string location)
	{
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		
		Dictionary<string, object> analyticsContext = new Dictionary<string, object>();
		
		analyticsContext.Add("player_id", string.Empty);
		analyticsContext.Add("location", location);
		
		DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("page_view", analyticsContext);
	}
	
	public static void DMOAnalyticsNavigationAction(string from_location, string button_pressed)
	{
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		
		Dictionary<string, object> analyticsContext = new Dictionary<string, object>();
		
		analyticsContext.Add("player_id", string.Empty);
		analyticsContext.Add("from_location", from_location);
		analyticsContext.Add("button_pressed", button_pressed);
		
		DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("navigation_action", analyticsContext);
	}
	
	public static void DMOAnalyticsGameAction(string context, string action1, string action2UNUSED = "", string action3UNUSED = "")
	{
		if(Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer)
			return;
		
		
		Dictionary<string, object> analyticsContext = new Dictionary<string, object>();
		analyticsContext.Add("player_id", string.Empty);
		analyticsContext.Add("context", context);
		analyticsContext.Add("action", action1);
				
		DMOAnalytics.SharedAnalytics.LogAnalyticsEventWithContext("game_action", analyticsContext);
	}
	
	public static bool IsEmailCaptureServiceAvailable()
	{
#if UNITY_IPHONE
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			return _isEmailCaptureServiceAvailable() == 0 ? false : true;
		} else {
			return true;
		}
#else
		return true;
#endif // UNITY_IPHONE
	}
	
	public static void showCyteraEmailCapture() 
	{
#if UNITY_IPHONE
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			_etceteraShowCyteraEmailCapture();
		}
#endif // UNITY_IPHONE
	}
}
