/*
 * Lets any code start the bubble emitter through a static call; the instance that ran Start most
 * recently is the one used.
 */
using UnityEngine;

public class SceneTransitionBubbles : MonoBehaviour {
	public ShurikenBubbleEmitter Emitter = null;
	
	private static SceneTransitionBubbles instance = null;
	// Use this for initialization
	void Start () 
	{
		instance = this;
	}
	
	
	public static void ShowBubbles()
	{
		instance.Emitter.StartBubbles();
	}
}
