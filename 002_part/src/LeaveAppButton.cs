using UnityEngine;

public class LeaveAppButton : MonoBehaviour 
{
	public void LeaveApp()
	{
		Debug.Log("quitting app");

		if( Application.platform == RuntimePlatform.Android )
		{
			EtceteraAndroid.showAlert ("Confirm", "Do you wish to exit the app?", "Yes", "No");
			// The handler is added after the alert is shown and removes itself on the first
			// answer; one left by an alert dismissed without an answer is dropped first, so the
			// dialog's reply is handled once.
			EtceteraAndroidManager.alertButtonClickedEvent -= alertViewClickedButton;
			EtceteraAndroidManager.alertButtonClickedEvent += alertViewClickedButton;
		}
		else
			return;
	}

	public void alertViewClickedButton( string buttonTitle )
	{ 
		// Removed before the answer is checked, so a later alert raised by another component does
		// not reach this handler.
		EtceteraAndroidManager.alertButtonClickedEvent -= alertViewClickedButton;
		
		if(buttonTitle.Equals("Yes"))
		{
			Application.Quit();
		}
	}
}
