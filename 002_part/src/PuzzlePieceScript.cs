using UnityEngine;

/// <summary>
/// Script for a puzzle piece. Controles the behaviour when touched and the position and scale of the puzzle piece.
/// </summary>
public class PuzzlePieceScript : MonoBehaviour, Touchable 
{
	#region Private Members

    /// <summary>
    /// Grow and shrink rate per second, applied as a per-frame multiplier.
    /// </summary>
    private const float ScaleSpeed = 2.0f;
    private bool mBeingTouched = false;
    private bool mPiecePlaced = false;
	
	// difficulty of this puzzle piece.
	// should be one of these: Easy / Medium / Hard
    public string Difficulty = "Easy";
	
	//original position of the puzzle piece before the game is first started
    private Vector3 mOriginalPosition = Vector3.zero;
	//position where the puzzle piece is currently moved
    private Vector3 mCurrentTargetPos = Vector3.zero;
    
	// placed position
    private static Vector3 mPlacedPosition = Vector3.zero;
	
	// max tolerance for a good placement. When the piece is placed near the correct 
	// placement spot, it will automatically jump in place.
    public float mTolerance = 10.0f;

	//original scale of the puzzle piece
    private Vector3 mOriginalScale = Vector3.zero;
	//'scale-down' scale of the puzzle piece. This is a smaller version
    private Vector3 mDownScaleSize = Vector3.zero;
	
	// how much the puzzle piece is scaled down.
	// this is set to different values depending on the difficulty
    private float mDownScale = 0.45f;
	
	//touch index the current piece is bound to. -1 if none
    private int mTouchIndex = -1;
	
	//offset between current pointer position and puzzle piece
    private Vector3 mDragOffset = Vector3.zero;
    
	private float mMoveSpeed = 5.0f;
    
    #endregion
    #region Properties
    
    public bool Placed {
        get {
            return mPiecePlaced;
        }
    }
    
    #endregion
    #region MonoBehaviour

    /// <summary>
    /// Initializes the puzzle piece when the game starts up.
    /// </summary>
    private void Start()
    {
        mOriginalPosition = transform.position;
        mCurrentTargetPos = mOriginalPosition;
        
        // All pieces share the faded puzzle plane's position as their correct spot. Assembly
        // therefore relies on each piece's pivot and mesh offset.
        mPlacedPosition = GameObject.Find("FadedPuzzlePlane").transform.position;
        
        gameObject.layer = LayerMask.NameToLayer("Touchable");
        
        if (Difficulty == "Easy") {
            mDownScale = 0.45f;
        } else if (Difficulty == "Medium") {
            mDownScale = 0.59f;
        } else if (Difficulty == "Hard") {
            mDownScale = 0.65f;
        }
        
        mOriginalScale = transform.localScale;
        // Pieces wait shrunk and grow to full size only while dragged or once placed.
        transform.localScale = transform.localScale * mDownScale;
        mDownScaleSize = transform.localScale;
        
        LoadAndApplyTexture();
    }
    
    /// <summary>
    /// Updates the puzzle once every frame.
    /// </summary>
    private void Update()
    {
        UpdateScale();
        UpdatePosition();
    }
    #endregion
    #region Coroutines
    

    /// <summary>
    /// Updates the position of the current puzzle piece.
    /// </summary>
    private void UpdatePosition ()
	{
        if (mPiecePlaced) {
            // A placed piece is pinned every frame, ignoring touches and its target.
            transform.position = mPlacedPosition;
            
            return;
        }
        
        Vector3 targetPos = Vector3.zero;
        
        if (mBeingTouched) {
            targetPos = Camera.main.ScreenToWorldPoint(InputManager.GetInput(mTouchIndex));
            targetPos -= mDragOffset;
        } else {
            // Moves a fraction of the remaining distance each frame, easing toward the target
            // slot. For example, at 5 per second and 0.02 s per frame it covers 10% each frame.
            targetPos = Vector3.Lerp(transform.position, mCurrentTargetPos, mMoveSpeed * Time.deltaTime);
        }
        
        // Depth always comes from LayerScript, whatever the drag or lerp gives.
        targetPos.z = GetComponent<LayerScript>().GetZPosition();
        
        transform.position = targetPos;
    }
    
    /// <summary>
    /// Updates the scale of the current puzzle piece.
    /// </summary>
    private void UpdateScale ()
	{
        if (mPiecePlaced) {
            transform.localScale = mOriginalScale;
            return;
        }
        
        if (!mBeingTouched) {
            if (transform.localScale.magnitude > mDownScaleSize.magnitude) {
                // Shrinks geometrically each frame and clamps once at or below the small size, so
                // it never undershoots.
                transform.localScale *= (1.0f - Time.deltaTime * ScaleSpeed);
                
                if (transform.localScale.magnitude <= mDownScaleSize.magnitude) {
                    transform.localScale = mDownScaleSize;
                }
            }
        } else {
            if (transform.localScale.magnitude < mOriginalScale.magnitude) {
                transform.localScale *= (1.0f + Time.deltaTime * ScaleSpeed);
                // The drag offset grows at the same rate so the grab point stays under the finger
                // while the piece enlarges.
                mDragOffset *= (1.0f + Time.deltaTime * ScaleSpeed);
                
                if (transform.localScale.magnitude >= mOriginalScale.magnitude) {
                    transform.localScale = mOriginalScale;
                }
            }
        }
    }

    /// <summary>
    /// Loads and applies the texture to the puzzle piece.
    /// </summary>
    private void LoadAndApplyTexture ()
	{
		int puzzlePieceIndex = PuzzleGameManager.PuzzleIndex;
		
		// Texture path is Art/Puzzle/<PuzzleIndex>/<Difficulty>/<object name>, so piece names must
		// match texture file names.
		string path = "Art/Puzzle/" + puzzlePieceIndex + "/" + Difficulty + "/";
        path += name;
        Object obj = Resources.Load(path, typeof(Texture2D));
        
        GetComponent<Renderer>().material.SetTexture("_MainTex", obj as Texture2D);
    }

    /// <summary>
    /// Moves the puzzle back to its original position.
    /// </summary>
    public void GoToOriginalPosistion()
    {
        mCurrentTargetPos = mOriginalPosition;
        // Jumps there instantly instead of easing, so a cleared piece is already in place when it
        // is disabled.
        transform.position = mCurrentTargetPos;
    }
    #endregion
    #region Behaviour
    
    
    /// <summary>
    /// Sets the placed position.
    /// </summary>
    /// <param name="pos">Position.</param>
    public void SetPlacedPosition (Vector3 pos)
	{
        mPlacedPosition = pos;
    }

    /// <summary>
    /// Raises the mouse down event.
    /// </summary>
    public void OnMouseDown ()
	{
	}

    /// <summary>
    /// Raises the mouse up event.
    /// </summary>
    public void OnMouseUp ()
	{
	}

    /// <summary>
    /// Sets the target position where the puzzle piece should go without touch.
    /// </summary>
    /// <param name="pos">Position.</param>
    public void SetTargetPos (Vector3 pos)
	{
        // The collider-center offset (already negated by getOffsetPosition) is added so the
        // visible piece, not its pivot, lands on the slot.
        mCurrentTargetPos = pos + getOffsetPosition();
    }
    #endregion
    #region Touchable

    /// <summary>
    /// Raises the touch event.
    /// </summary>
    /// <param name="fingerID">Finger ID.</param>
    public void OnTouch(int fingerID)
    {
    }

    /// <summary>
    /// Raises the touch begin event.
    /// </summary>
    /// <param name="fingerID">Finger ID.</param>
    public void OnTouchBegin(int fingerID)
    {
        if (!mPiecePlaced) {
            mBeingTouched = true;
            mTouchIndex = fingerID;
            // Keeps where the finger grabbed the piece, so the piece doesn't jump to center under
            // the finger.
            mDragOffset = Camera.main.ScreenToWorldPoint(InputManager.GetInput(fingerID)) - transform.position;
            mDragOffset.z = 0.0f;
            
            if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
            {
                // Random.Range with ints excludes the upper bound, so this picks one of the pickup
                // sounds suffixed 1 to 3.
                Object obj = Resources.Load("Audio/Puzzle/SFX_Puzzle_Pickup_0" + Random.Range(1, 4));
                AudioManagerScript.PlayClip (obj as AudioClip, true, false);
            }
        }
    }

    /// <summary>
    /// Raises the touch end event.
    /// </summary>
    /// <param name="fingerID">Finger ID.</param>
    public void OnTouchEnd(int fingerID)
    {
        // Only the finger that started the drag can end it, so other fingers are ignored.
        if (mBeingTouched && fingerID == mTouchIndex) {
            mBeingTouched = false;
            mTouchIndex = -1;
            
            // This is a plain world distance, not a squared one, compared against mTolerance in
            // world units.
            float distance = (transform.position - mPlacedPosition).magnitude;
            if (distance < mTolerance) {
                transform.position = mPlacedPosition;
                mPiecePlaced = true;
            
                if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
                {
                    Object obj = Resources.Load("Audio/Puzzle/SFX_Puzzle_Place_0" + Random.Range(1, 4));
                    AudioManagerScript.PlayClip (obj as AudioClip, true, false);
                }
                
                // Each successful placement asks the manager to recheck the whole level.
                GameObject.Find ("PuzzleGameManager").GetComponent<PuzzleGameManager>()
                    .CheckForComplete(Difficulty);
            }
            else
            {
                
                if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
                {
                    Object obj = Resources.Load("Audio/Puzzle/SFX_UI_WrongAnswer");
                    AudioManagerScript.PlayClip (obj as AudioClip, true, false);
                }
            }
        }
    }
    #endregion
    #region Methods

    /// <summary>
    /// Gets the offset position.
    /// </summary>
    /// <returns>The offset position.</returns>
    public Vector3 getOffsetPosition()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        // Collider center scaled by the current scale and negated. The collider's z maps to screen
        // y, so the result changes as the piece grows or shrinks.
        return new  Vector3(box.center.x * -transform.localScale.x,
                            box.center.z * -transform.localScale.z, 
                            0);
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset ()
	{
        mPiecePlaced = false;
        // Restores the shrunk size, which SetTargetPos's offset depends on when it is called right
        // after.
        transform.localScale = mDownScaleSize;
    }
    #endregion
}
