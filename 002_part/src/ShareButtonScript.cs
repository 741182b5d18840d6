/*
 * Drives the share panel. Start dims every grandchild of ShareSettingsGroup to about 27% alpha,
 * and ShowSharePanel and HideSharePanel slide the panel into or out of place while switching
 * canvas painting off or on. Saving and emailing activate ShareCamera for one frame so it captures
 * the screen in OnPostRender. The coroutines then pass CapturedImage on and deactivate the camera
 * again.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class ShareButtonScript : MonoBehaviour	
	{
		public GameObject SharePanel;
		public ShareCamera ShareCamera;

		// Use this for initialization
		void Start () {
			GameObject g;
			g = GameObject.Find ("ShareSettingsGroup");
			// Only two levels below ShareSettingsGroup are dimmed, and each grandchild must have a
			// Renderer.
			foreach (Transform t in g.transform) {
				foreach (Transform gChild in t) {
					gChild.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 70.0f/255.0f);
				}
			}
		}
		
		// Update is called once per frame
		void Update () {
		}
		
		void ShowSharePanel() {
			SharePanel.transform.position = new Vector3(0.0f,0.0f,65.0f);
			// Painting stops while the panel is shown.
			GameObject.Find ("RenderTextureCanvase").GetComponent<RenderCanvaseScript>().AllowPainting = false;

		}	

		void HideSharePanel() {
			SharePanel.transform.position = new Vector3(-350.0f,0.0f,65.0f);
			GameObject.Find ("RenderTextureCanvase").GetComponent<RenderCanvaseScript>().AllowPainting = true;
		} 
		
		void SaveToPhotoLibrary()
		{
			StartCoroutine(SaveImage());
		}
		
		IEnumerator SaveImage()
		{
			ShareCamera.gameObject.active=true;
			// Waiting one frame lets the camera render and run OnPostRender, which fills
			// CapturedImage before it is used.
			yield return null;
			PhotoUtility.SaveToLibrary(ShareCamera.CapturedImage);
			
			Analytics.DMOAnalyticsGameAction("activity_coloring", "save_image", string.Empty, string.Empty);
			
			ShareCamera.gameObject.active=false;
			HideSharePanel();
		}
		
		void EmailMyPhoto()
		{
			StartCoroutine(EmailImage());
			// The panel is hidden at once, before the coroutine's frame wait ends, whereas
			// SaveImage hides it only after saving.
			HideSharePanel();
		}
		
		IEnumerator EmailImage()
		{
			ShareCamera.gameObject.active=true;
			yield return null;
			PhotoUtility.SendEmail("Here's a painting I made in the Finding Nemo Storybook Deluxe app", string.Empty, ShareCamera.CapturedImage);
			
			Analytics.DMOAnalyticsGameAction("activity_coloring", "share_image", string.Empty, string.Empty);
			
			ShareCamera.gameObject.active=false;
		}
}
