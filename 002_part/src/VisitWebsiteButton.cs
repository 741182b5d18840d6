/*
 * Holds two web addresses, and its OnClick handler has an empty body.
 */
using UnityEngine;

public class VisitWebsiteButton : MonoBehaviour
{
	public string				iosAddress;
	public string				androidAddress;
	
	public void OnClick()
	{
	}
}
