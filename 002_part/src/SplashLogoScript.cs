/*
 * Shows a splash while the device's main menu scene loads additively, holding it opaque until
 * loading ends. After loading, bubbles start at 0.1 seconds, and from 2.25 seconds the splash and
 * backer sheet fade together at one alpha per second, about one second. Then both objects and the
 * splash camera are destroyed.
 */
using UnityEngine;
using System.Collections;

public class SplashLogoScript : MonoBehaviour {
	
	AsyncOperation async;
	float timePassed;
	public GameObject backerSheet;
	public ShurikenBubbleEmitter Emitter;
	bool startedBubbles;
	bool hasLoadedMenu;

	float delayToGrow = 2f;
	float delayToAlpha = 2.25f;
	float delayBeforeBubbles = 0.1f;

	IEnumerator Start()
	{
		hasLoadedMenu = false;
		if( GlobalChecks.IsOnIpad() ) {
			async = Application.LoadLevelAdditiveAsync("MainMenu_WithArt");
			// 49.9x28.1
			transform.localScale = new Vector3(49.9f,28.1f,0);

		}
		else {
			async = Application.LoadLevelAdditiveAsync("MainMenu_Iphone_WithArt");
			// 35.55555 by 20 is a 16:9 ratio.
			transform.localScale = new Vector3(35.55555f,20,0);
		}
		yield return async;
		timePassed = 0;
		hasLoadedMenu = true;
	}
	
	void Update()
	{

			if (!hasLoadedMenu) {
				Color c = GetComponent<Renderer>().material.color;
				c.a = 1;
				GetComponent<Renderer>().material.color = c;
				return;
			}
			
			timePassed += Time.deltaTime;
			if (timePassed > delayBeforeBubbles && !startedBubbles)
			{
				startedBubbles = true;
				Emitter.StartBubbles();
			}
			if (timePassed > delayToAlpha) {
				Color c = GetComponent<Renderer>().material.color;
				c.a -= 1f*Time.deltaTime;
				GetComponent<Renderer>().material.color = c;
				backerSheet.GetComponent<Renderer>().material.color = c;
			}
				
			// The backer sheet is given the splash colour each fading frame, so both reach zero
			// together.
			if (GetComponent<Renderer>().material.color.a <= 0) {
				DestroyImmediate(gameObject);
				DestroyImmediate(backerSheet);
				DestroyImmediate(GameObject.Find("Splash Camera"));
			}
	}
}
