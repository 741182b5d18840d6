/*
 * Slides a congratulations panel in from the side while fading a white background up, and slides
 * it back out while fading the background away. StartTransitionIn and StartTransitionOut only set
 * flags and reset the timer. Update then advances the pan each frame until the fraction of PanTime
 * reaches 1, snaps to the end state and sets done, so later frames do nothing. Both pans share
 * timeSpentPanning, which lets a reversal pick up from the panel's current position.
 */
using UnityEngine;

public class CongratsScene28 : MonoBehaviour
{
	public static CongratsScene28 instance;
	private bool isTransitionedOut = true;
	public float PanTime = 0.8f;
	private Vector3 endPos;
	private Vector3 startPos;
	public GameObject alphaBG;
	private bool transitioningIn;
	private bool transitioningOut;
	private bool isTransitionedIn;
	public CongratsPanelScene28 GUIPanel;
	private bool done = true;
	private float timeSpentPanning;
	public Camera guiCamera;
		
	void Start(){
		instance = this;
		alphaBG.active = false;
		alphaBG.GetComponent<Renderer>().material.color = new Color( 1f, 1f, 1f, 0f );
 
		// The panel rests 100 units along z from the GUI camera and starts 600 units to the left
		// of that point.
		endPos = guiCamera.transform.position + new Vector3( 0f, 0f, 100f );
		startPos = endPos + new Vector3( -600, 0f, 0f );
		
		GUIPanel.transform.position = startPos;
		
		done = false;
	}
	
	void OnDestroy(){
		instance = null;	
	}
	
	public void StartOver(){
		timeSpentPanning = 0f;
		transitioningIn = false;
	}

	void Update(){
		if ( done ) return;
		if ( transitioningIn ){
			timeSpentPanning += Time.deltaTime;
			if ( timeSpentPanning / PanTime >= 1f ){
				GUIPanel.transform.position = endPos;
				alphaBG.GetComponent<Renderer>().material.color = Color.white;
				transitioningIn = false;
				isTransitionedIn = true;
				done = true;
			}else{
				// Example with PanTime 0.8: after 0.4 s the fraction is 0.5, so the panel is 300
				// units short of endPos and the background alpha is 0.5.
				GUIPanel.transform.position = Vector3.Lerp( startPos, endPos, timeSpentPanning / PanTime );
				alphaBG.GetComponent<Renderer>().material.color = new Color( 1f, 1f, 1f, Mathf.Lerp( 0f, 1f, timeSpentPanning / PanTime ) );
			}
			
		}else if ( transitioningOut ){
			timeSpentPanning += Time.deltaTime;
			if ( timeSpentPanning / PanTime >= 1f ){
				GUIPanel.transform.position = startPos;
				GUIPanel.gameObject.SetActiveRecursively( false );
				alphaBG.GetComponent<Renderer>().material.color = new Color( 1f, 1f, 1f, 0f );
				alphaBG.active = false;
				transitioningOut = false;
				isTransitionedOut = true;
				done = true;
			}else{
				GUIPanel.transform.position = Vector3.Lerp( endPos, startPos, timeSpentPanning / PanTime );
				alphaBG.GetComponent<Renderer>().material.color = new Color( 1f, 1f, 1f, Mathf.Lerp( 1f, 0f, timeSpentPanning / PanTime ) );
			}
		}
	}
		
	public void StartTransitionIn(){
		// Repeated calls while the panel is shown or still sliding in are ignored, so the timer is
		// not restarted.
		if ( isTransitionedIn || transitioningIn ) return;
		
		done = false;
		isTransitionedOut = false;
		transitioningIn = true;
		alphaBG.active = true;
		timeSpentPanning = 0f;
		GUIPanel.PrepareForTransitionIn();
	}
	
	public void StartTransitionOut(){
		// Also ignored while fully hidden, which is the state before any transition in.
		if ( isTransitionedOut || transitioningOut ) return;
		
		if ( transitioningIn ){
			done = false;
			isTransitionedIn = false;
			transitioningIn = false;
			transitioningOut = true;
			
			// Reversing mid-way mirrors the elapsed time so the panel turns back from where it is;
			// for example 0.3 s into an 0.8 s pan restarts the way out at 0.5.
			timeSpentPanning = PanTime - timeSpentPanning;
			
			GUIPanel.PrepareForTransitionOut();
		}else{
			done = false;
			isTransitionedIn = false;
			transitioningOut = true;
			
			timeSpentPanning = 0f;
			
			GUIPanel.PrepareForTransitionOut();
		}
	}
}
