/*
 * Sends a click, or the start of a touch, on this object to the linked MatchGameManager as a
 * request for a match at difficulty Button_ID + 1.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour, Touchable
{

	public int Button_ID;
	public GameObject matchGameManager;
	
	// Use this for initialization
	void Start()
	{
		this.gameObject.layer = LayerMask.NameToLayer("Touchable");
	}
	
	// Update is called once per frame
	void Update()
	{
	}
	
	void OnMouseDown()
	{
		matchGameManager.GetComponent<MatchGameManager>().SetMatchWithDifficulty(Button_ID + 1);
	}
	
	
	public void OnTouch( int fingerID )
	{
		
	}
	
	public void OnTouchBegin( int fingerID )
	{
		OnMouseDown();
	}
	
	public void OnTouchEnd( int fingerID )
	{
		
	}
}
