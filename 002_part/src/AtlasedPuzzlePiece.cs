/*
 * Drives one draggable jigsaw piece. Each frame UpdateScale runs before UpdatePosition: the piece
 * grows to full scale while a finger holds it and shrinks back to its difficulty-based size when
 * free, and its position follows the finger, eases toward a target, or stays pinned once placed.
 * Touch begins and ends arrive through the Touchable methods or the mouse handlers, which share
 * mBeingTouched, mTouchIndex and the static PuzzleGameManager.PieceDragging flag. Releasing within
 * mTolerance of the placed position snaps and locks the piece and asks the game manager to check
 * for completion.
 */
using System;
using UnityEngine;

public class AtlasedPuzzlePiece : MonoBehaviour, Touchable {
	
	private const float ScaleSpeed = 2.0f;
	
	private bool mBeingTouched 		= false;
	private bool mPiecePlaced  		= false;
	public string Difficulty = "Easy";
	
	private Vector3 mOriginalPosition 	= Vector3.zero;
	private Vector3 mPlacedPosition		= Vector3.zero;
	private Vector3 mCurrentTargetPos	= Vector3.zero;
	public float mTolerance				= 10f;
	
	private Vector3 mOriginalScale 	= Vector3.zero;
	private Vector3 mDownScaleSize	= Vector3.zero;
	/// <summary>
	/// Used only when Difficulty is not Easy, Medium or Hard; Awake overwrites it otherwise.
	/// </summary>
	private float	mDownScale		= 0.45f;
	
	
	private int mTouchIndex		= -1;
	private Vector3	mDragOffset	= Vector3.zero;
		
	private float mMoveSpeed = 5.0f;
	
	public bool Placed{
		get{ return mPiecePlaced; }
	}
	
	void Awake()
	{
		mOriginalPosition 	= new Vector3(0, 200f, 0);
		mCurrentTargetPos	= new Vector3(0, 200f, 0);
		// The scene position at load becomes the solved spot unless SetPlacedPosition replaces it;
		// the start point is a fixed (0,200,0).
		mPlacedPosition 	= transform.position;
		
		gameObject.layer = LayerMask.NameToLayer("Touchable");
		
		if( Difficulty == "Easy" ){
			mDownScale = 0.65f;
		}
		else if( Difficulty == "Medium" ){
			mDownScale = 0.7f;
		}
		else if( Difficulty == "Hard" ){
			mDownScale = 0.75f;
		}
		
		// Full scale (1.3,1.3,1) is used while dragged and once placed; the free size is
		// mDownScale on all three axes, so Easy gives (0.65,0.65,0.65).
		mOriginalScale = new Vector3(1.3f,1.3f,1f);
		transform.localScale = Vector3.one*mDownScale;
		mDownScaleSize = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateScale();
		UpdatePosition();
	}
	
	private void UpdatePosition()
	{
		if( mPiecePlaced ){
			transform.position = mPlacedPosition;
			return;
		}
		
		Vector3 worldVec = Vector3.zero;
		float zOff = 0;
		
		if( mBeingTouched )
		{
			// If the finger is gone without an end event, the drag is dropped where the piece
			// stands and no placement check runs.
			if( InputManager.HasInput( mTouchIndex ) ){
				//Gets the World touch position
				worldVec = Camera.main.ScreenToWorldPoint( InputManager.GetInput(mTouchIndex) );
				worldVec-= mDragOffset;	
				zOff = 0.1f;
			}
			else{
				mBeingTouched = false;
				mTouchIndex = -1;	
				PuzzleGameManager.PieceDragging = false;
				worldVec = transform.position;
			}
		}
		else
		{
			// Moves a fraction mMoveSpeed*deltaTime of the remaining distance per frame, about
			// 0.083 at 60 fps.
			worldVec = Vector3.Lerp( transform.position, mCurrentTargetPos, mMoveSpeed*Time.deltaTime );
		}
		
		// Depth comes from the layer: the layer's z while free or eased, and that z minus 0.1
		// while dragged.
		worldVec.z = GetComponent<LayerScript>().GetZPosition() - zOff;
		transform.position = worldVec;
	}
	
	private void UpdateScale()
	{
		if( mPiecePlaced ){
			transform.localScale = mOriginalScale;
			return;
		}
		
		if( !mBeingTouched ){
				// Shrinks by a factor 1-2*deltaTime per frame, comparing vector lengths, and snaps
				// to the free size once it reaches it.
				if( transform.localScale.magnitude > mDownScaleSize.magnitude )
			{
				transform.localScale = transform.localScale*(1-Time.deltaTime*ScaleSpeed);
					
				if( transform.localScale.magnitude <= mDownScaleSize.magnitude ){
					transform.localScale = mDownScaleSize;		
				}
			}
		}
		else if( transform.localScale.magnitude < mOriginalScale.magnitude )
		{
			transform.localScale *= 1+Time.deltaTime*ScaleSpeed;
			// The drag offset grows with the scale, so the point first grabbed stays under the
			// finger as the piece enlarges.
			mDragOffset *= 1+Time.deltaTime*ScaleSpeed;
				
			if( transform.localScale.magnitude >= mOriginalScale.magnitude ){
				transform.localScale = mOriginalScale;	
			}
		}
	}
	
	public void GoToOriginalPosistion()
	{
		mCurrentTargetPos = mOriginalPosition;
		transform.position = mCurrentTargetPos;
	}
	
	public void SetPlacedPosition(Vector3 pos){
		mPlacedPosition = pos;	
	}
	
	public void OnMouseDown()
	{
		OnTouchBegin(0);	
	}
	
	public void OnMouseUp()
	{
		OnTouchEnd(0);	
	}
	
	public void SetTargetPos(Vector3 pos)
	{
		// The target is shifted by the collider's scaled centre (already negated by
		// getOffsetPosition) so the collider, not the pivot, lands on pos.
		mCurrentTargetPos = pos + getOffsetPosition();
	}
	
	//Touchable Implementation
	public void OnTouch( int fingerID ){}
	
	public void OnTouchBegin( int fingerID ){
		if( !mBeingTouched && !mPiecePlaced )
		{
			mBeingTouched = true;
			mTouchIndex = fingerID;
				
			PuzzleGameManager.PieceDragging = true;
			
			// Offset from pivot to touch point in world space, flattened in z because
			// UpdatePosition sets depth from the layer.
			mDragOffset = Camera.main.ScreenToWorldPoint(InputManager.GetInput(fingerID))-transform.position;
			mDragOffset.z = 0;
						
			//Play a sound
			if (PlayerPrefs.GetInt (Globals.SettingsUseMusicSFXString) == 1) {
				// Random.Range with ints excludes 4, so one of three numbered clips is picked.
				UnityEngine.Object objSFX = Resources.Load("Audio/Puzzle/SFX_Puzzle_Pickup_0" + UnityEngine.Random.Range(1,4).ToString());
				AudioManagerScript.PlayClip(objSFX as AudioClip,true,false);
			}
		}
	}
	
	public void OnTouchEnd( int fingerID ){
		if( mBeingTouched && fingerID == mTouchIndex ){
			mBeingTouched = false;
			mTouchIndex = -1;
			
			PuzzleGameManager.PieceDragging = false;
			
			// Full 3D distance, z included, is compared against mTolerance.
			float distanceToPlaced = (transform.position-mPlacedPosition).magnitude;
			
			if( distanceToPlaced < mTolerance )
			{
				transform.position = mPlacedPosition;
				mPiecePlaced = true;
				
				//Play a sound
				if (PlayerPrefs.GetInt (Globals.SettingsUseMusicSFXString) == 1) {
					UnityEngine.Object objSFX = Resources.Load("Audio/Puzzle/SFX_Puzzle_Place_0" + UnityEngine.Random.Range(1,4).ToString());
					AudioManagerScript.PlayClip(objSFX as AudioClip,true,false);
				}

				GameObject.Find("PuzzleGameManager").GetComponent<PuzzleGameManager>().CheckForComplete(Difficulty);
			}
			else
			{
				if( PlayerPrefs.GetInt (Globals.SettingsUseMusicSFXString) == 1 ) {
					UnityEngine.Object objSFX = Resources.Load("Audio/Puzzle/SFX_UI_WrongAnswer");
					AudioManagerScript.PlayClip(objSFX as AudioClip,true,false);
				}
			}
		}
	}
	
	public Vector3 getOffsetPosition()
	{
		BoxCollider boxCollider = GetComponent<BoxCollider>();
		if( boxCollider == null ){
			boxCollider = gameObject.AddComponent<BoxCollider>();
		}
		
		// Negated collider centre scaled by the current localScale: centre (2,-1) at scale 0.65
		// gives (-1.3,0.65,0), so the result depends on the piece's size when called.
		return new Vector3(boxCollider.center.x*-transform.localScale.x,
							boxCollider.center.y*-transform.localScale.y,
							0);
	}
	
	
	//Debug Functions
	
	public void Reset(){
		mPiecePlaced = false;
		// Position is untouched; a free piece then eases back toward mCurrentTargetPos in
		// UpdatePosition.
		transform.localScale = mDownScaleSize;
	}
}
