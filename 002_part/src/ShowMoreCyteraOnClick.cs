using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class ShowMoreCyteraOnClick : MonoBehaviour {

	[DllImport("__Internal")]
	private static extern void _showMoreCyteraStore();

	void OnClick() {
		showMoreCytera ();
	}
	
	public static void showMoreCytera() {
		Debug.Log ("Launching more cytera");
			// Without a network connection the prompt is skipped and nothing happens.
			if (isNetworkAvailable ()) 
			{
				EtceteraAndroid.showAlert("Confirm", "Do you wish to leave the app?", "Yes", "No");
				// Subscribes per prompt and unsubscribes on the first answer; a subscription left by
				// a prompt dismissed without an answer is dropped first, so one answer is never
				// handled twice.
				EtceteraAndroidManager.alertButtonClickedEvent -= alertViewClickedButton;
				EtceteraAndroidManager.alertButtonClickedEvent += alertViewClickedButton;
			} 
	}
	
	
	public static void alertViewClickedButton (string buttonTitle)
	{
		EtceteraAndroidManager.alertButtonClickedEvent -= alertViewClickedButton;
		// Any title other than "Yes" only unsubscribes and closes.
		if (buttonTitle.Equals ("Yes")) 
		{
			Debug.Log ("Trying to display referral store");
			// Code from: http://docs.unity3d.com/Documentation/Manual/PluginsForAndroid.html
			using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			{
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		
				AndroidJavaObject launchCyteraStore = new AndroidJavaObject("android.content.Intent", new object[2]{currentActivity, new AndroidJavaClass("com.mobilenetwork.referralstore.DMNReferralStoreActivity")});
		
				// Adding the FLAG_ACTIVITY_BROUGHT_TO_FRONT flag.  To make sure we don't have to close the referral store when we switch back to the application
				int FLAG_ACTIVITY_BROUGHT_TO_FRONT = 0x00400000;
		        launchCyteraStore.Call<AndroidJavaObject>("addFlags", new object[1]{FLAG_ACTIVITY_BROUGHT_TO_FRONT});
				
				// Passes this activity's class name so the store can return to the app.
				launchCyteraStore.Call<AndroidJavaObject>("putExtra", new object[]{"unityplayer.Activity", currentActivity.Call<AndroidJavaObject>("getClass").Call<string>("getName")});
			
				// startActivity;
				currentActivity.Call("startActivity", launchCyteraStore);
				
				// JNI exceptions are not thrown into C#; they must be checked and cleared here or
				// later JNI calls fail.
				if (AndroidJNI.ExceptionOccurred() != IntPtr.Zero)
				{
					Debug.LogError("Exception occurred while attempting to start referral store activity - is the AndroidManifest.xml incorrect?");	
					// For simplicity, just write the exception to the log.  
					AndroidJNI.ExceptionDescribe();
			
					// Clear the exception
					AndroidJNI.ExceptionClear();
			
					// In a real app, it might be better to capture the exception and write a more detailed message to the log on
					// the Android side of the app.
				}
			}
			
			
			
		} 		
	}
	
	public static bool isNetworkAvailable() {
		if (Application.internetReachability == NetworkReachability.NotReachable)
            return false;

		return true;
	}

  public static void showMoreCyteraStore() {
				// The native store call exists only in iOS builds.
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
					_showMoreCyteraStore();
				}
  }
}
