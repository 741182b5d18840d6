/*
 * A touchable cover over one MatchItem. Start finds the MatchGameManager object and puts this
 * object on the Touchable layer. A mouse-down or touch-begin forwards to BoxHit only while the
 * cover is active. SetCoveringItem stores the item and the cover's current position, so it must
 * run after the cover has been placed.
 */
using UnityEngine;

public class MatchItemCover : MonoBehaviour, Touchable {
	
	private MatchItem mCoveringItem;
	public MatchItem CoveredItem{ get{ return mCoveringItem; } }
	
	public int Index{ get; set; }
	/// <summary>
	/// This throws if it is read before SetCoveringItem, because mCoveringItem is still null then.
	/// </summary>
	public int CoveredId{	get{	return mCoveringItem.Id;	} }
	
	private bool mActive = true;
	
	private bool hit = false;
	private Vector3 hitPath = new Vector3(0, 1.0f, 0);
	
	private MatchGameManager gameManager;
	
	private Vector3 startPosition = new Vector3();
	
	void Start(){
		gameManager = GameObject.Find( "MatchGameManager" ).GetComponent< MatchGameManager >();
        gameObject.layer = LayerMask.NameToLayer("Touchable");
	}
	
	void Update(){
		if( hit == true ){
			transform.position = Vector3.Lerp(transform.position, startPosition + hitPath, 0.1f);
		}
	}
	
	
	public void OnMouseDown(){
		if( mActive )
			{ gameManager.BoxHit( this ); }
	}
	
	public void SetCoveringItem(MatchItem i_Item){
		mCoveringItem = i_Item;
		startPosition = transform.position;
	}
	
	public void FlipDown(){
	}

	public void DeActivate(){
		mActive = false;
	}	
	public void Activate(){
		mActive = true;
	}

	public void OnTouch(int fingerID)
	{
	}

	public void OnTouchBegin(int fingerID)
	{
		OnMouseDown();
	}

	public void OnTouchEnd(int fingerID)
	{
	}


	public void StartWiggle(){
		// A punch of 30 degrees about y over 0.75 s marks a found pair; WinWiggle uses 50 degrees
		// over 2.5 s.
		iTween.PunchRotation(this.gameObject, new Vector3( 0, 30.0f, 0 ), 0.75f );
	}
	
	public void WinWiggle(){
		iTween.PunchRotation(this.gameObject, new Vector3( 0, 50.0f, 0 ), 2.5f );
	
	}
}
