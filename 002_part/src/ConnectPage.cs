/*
 * Stores the Connect opt-in flag in PlayerPrefs (default 1) and shows it by putting CheckMark on
 * layer 9 when set or 14 when cleared. Each click flips both.
 */
using UnityEngine;
 
class ConnectPage : MonoBehaviour {
	public GameObject CheckMark;
	// Use this for initialization
	void Awake () {
		if(PlayerPrefs.GetInt("ConnectCheckBoxClicked",1) == 1)
			CheckMark.layer = 9;
		else
			CheckMark.layer = 14;
	}
	
	void CheckBoxClicked()
	{
		if(PlayerPrefs.GetInt("ConnectCheckBoxClicked",1) == 1)
		{
			CheckMark.layer = 14;
			PlayerPrefs.SetInt("ConnectCheckBoxClicked",0);

		}
		else
		{
			CheckMark.layer = 9;
			PlayerPrefs.SetInt("ConnectCheckBoxClicked",1);

		}
	}
}
