/*
 * Moves its object onto the Touchable layer on wake and ignores every touch callback.
 */
using UnityEngine;

public abstract class IconSelector : MonoBehaviour, Touchable{
	private void Awake () {
		gameObject.layer = LayerMask.NameToLayer("Touchable");
	}
	
	
	public void OnTouch(int fingerID) {}
	public void OnTouchBegin(int fingerID) {}	
	public void OnTouchEnd(int fingerID) {}
}
