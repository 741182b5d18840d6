/*
 * When clicked on Android with a network connection, asks for confirmation and opens
 * androidAddress on Yes. On other platforms, offline, or in AmazonFTU builds, a click does
 * nothing.
 */
using UnityEngine;

public class OpenWebsiteOnClick : MonoBehaviour
{
	public string iosAddress;
	public string androidAddress;
	
	void Awake()
	{
		// AmazonFTU builds show the address as the child label's text instead.
		if(BuildData.GetBuildType() == BuildData.BuildType.AmazonFTU)
			GetComponentInChildren<UnityEngine.UI.Text>().text = androidAddress;
	}
	
	public static bool isNetworkAvailable()
	{
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			return false;
		}
		return true;
	}
	
	public void OnClick()
	{
		if(!isNetworkAvailable())
		{
			return;
		}
		
		if(BuildData.GetBuildType()==BuildData.BuildType.AmazonFTU)
			return;
		
		if(Application.platform == RuntimePlatform.Android)
		{
			EtceteraAndroid.showAlert ("Confirm", "Do you wish to leave the app?", "Yes", "No");
			// A handler left by an alert dismissed without an answer is dropped first, so one
			// answer opens the address once.
			EtceteraAndroidManager.alertButtonClickedEvent -= alertViewClickedButton;
			EtceteraAndroidManager.alertButtonClickedEvent += alertViewClickedButton;
		}else
		return;
	}
	public void alertViewClickedButton( string buttonTitle )
	{ 
		// The handler unsubscribes before acting, so one alert answer runs it once.
		EtceteraAndroidManager.alertButtonClickedEvent -= alertViewClickedButton;
		
		if(buttonTitle.Equals("Yes"))
		{
			Application.OpenURL(androidAddress);
		}
	}
}
