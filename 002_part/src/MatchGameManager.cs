/*
 * Runs a pair-matching game. Start loads every Texture2D under Resources/Art/Matching and calls
 * SetUpEasyGame on the difficulty buttons. SetMatchWithDifficulty destroys the old board and
 * builds count covers, each of which parents one hidden quad. Items i and i + count/2 share a
 * texture, so a pair is two ids that differ by count/2. Covers call BoxHit when touched, and
 * mTouchedCovers tracks up to two open covers per try. Coroutines delay the flip-back and the win
 * panel by AudioManagerScript.currentClipLength().
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MatchGameManager : MonoBehaviour {

    /// <summary>
    /// This is the number of covers on the board: 6, 12 or 16 by difficulty; the game ends when
    /// matchCount reaches half of it.
    /// </summary>
    private int count;
    public int NumOfPairs{ get; set; }

	// Game difficulties
	public const int HARD = 3;
	public const int MEDIUM = 2;
	public const int EASY = 1;

    public const int HARD_COUNT = 16;
    public const int MEDIUM_COUNT = 12;
    public const int EASY_COUNT = 6;

    /// <summary>
    /// This stays -1 until a board is set up; Difficulty exposes it to the finished panel.
    /// </summary>
    private int difficulty = -1;
	public int Difficulty{
		get{return difficulty;}
	}
	
	private int matchCount;

    /// <summary>
    /// mHiddenObjects[k] sits under mCovers[k] after arranging, so both lists must keep the same
    /// length; DestroyAndClearAllObjects walks them with one index.
    /// </summary>
    private	List<GameObject> mHiddenObjects;
    private List<Texture2D> mPossibleTextures = new List<Texture2D>();
    private List<GameObject> mCovers;
	/// <summary>
	/// These are covers opened in the current try and not yet resolved, holding zero, one or two
	/// entries.
	/// </summary>
	private List<MatchItemCover> mTouchedCovers = new List<MatchItemCover>();

    public GameObject mPossibleMesh01;
	public GameObject mCoverObject;
	
	public Material mShellTopMaterial;
	public Material mShellBottomMaterial;

	private MatchingFinishedPanel winPanel;
	private DifficultyButton_Script buttons;

	/// <summary>
	/// This is true while a board is in play and false once all pairs are found; GameCompleted
	/// rechecks it after each wait.
	/// </summary>
	private bool mGameReset;
	
	void Start() {
		winPanel = GameObject.Find( "FinishedPlane" ).GetComponent< MatchingFinishedPanel >();
		buttons = GameObject.Find( "DifficultyManager" ).GetComponent< DifficultyButton_Script >();
        mHiddenObjects = new List<GameObject>();
        mCovers = new List<GameObject>();
        var loadedTextures = Resources.LoadAll("Art/Matching", typeof(Texture2D));
        for (int i = 0; i < loadedTextures.Length; i++)
        {
            mPossibleTextures.Add(loadedTextures[i] as Texture2D);
        }
		buttons.SetUpEasyGame(); // So it appears in the beginning		
    }
    void Update() {
        
    }

	public void ResetMatchGame()
	{
		
	}
	
	public void SetDifficulty(int i_difficulty){
	
	}
	
	public void SetUpEasyMatch()
	{
		SetMatchWithDifficulty(EASY);
	}
	
	public void SetUpMediumMatch()
	{
		SetMatchWithDifficulty(MEDIUM);
	}

	public void SetUpHardMatch()
	{
		SetMatchWithDifficulty(HARD);
	}

	public void SetMatchWithDifficulty(int i_difficulty)
	{
		// Setting this first makes a pending GameCompleted from the previous board stop at its
		// next check.
		mGameReset = true;

		difficulty = i_difficulty;
		DestroyAndClearAllObjects();

		// An unknown difficulty leaves count unchanged, which is 0 on the first call.
		switch(difficulty)
		{
		case (HARD):
			count = HARD_COUNT;
			break;

		case (MEDIUM):
			count = MEDIUM_COUNT;
			break;

		case(EASY):
			count = EASY_COUNT;
			break;
		}

		
		// The shuffle picks which textures this board uses; the first count/2 entries are taken,
		// so the folder needs at least count/2 textures, which is 8 for HARD.
		mPossibleTextures.Shuffle<Texture2D>();
		for( int i = 0; i < count; i++ ){
			GameObject temp = new GameObject( "Cover" + ( i + 1 ) );
            temp.AddComponent<MeshFilter>();
            temp.GetComponent<MeshFilter>().mesh = mCoverObject.GetComponent<MeshFilter>().mesh;
            temp.AddComponent<MeshRenderer>();
			temp.GetComponent<MeshRenderer>().material = mCoverObject.GetComponent<MeshRenderer>().material;
			temp.AddComponent<MatchItemCover>();
            temp.AddComponent<BoxCollider>();
			temp.transform.localScale = mCoverObject.transform.localScale;

            // The item is a quad with its collider removed, so only the cover's BoxCollider takes
            // hits.
            GameObject tempTop = GameObject.CreatePrimitive(PrimitiveType.Quad);
			Destroy(tempTop.GetComponent< Collider >());
            // The quad is 1.2 times wider than the cover on x and then scaled by 0.85 overall; a
            // cover scale of (1,1,1) gives (1.02, 0.85, 0.85).
            tempTop.transform.localScale = new Vector3(temp.transform.localScale.x * 1.2f, temp.transform.localScale.y, temp.transform.localScale.z) * 0.85f;
			tempTop.AddComponent< MatchItem >();
			// The id is the creation index before any shuffle, and BoxHit compares these ids to
			// find pairs.
			tempTop.GetComponent< MatchItem >().Id = i;			
			tempTop.GetComponent<MeshRenderer>().material.shader = Shader.Find("Unlit/Transparent");
			tempTop.GetComponent<MeshRenderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
			tempTop.GetComponent<MeshRenderer>().material = mShellTopMaterial;
				
			
			// The first half takes textures 0 to count/2 - 1 and the second half reuses them; on
			// EASY (6), ids 0, 1 and 2 pair with 3, 4 and 5.
			if( i < count/2 ){
				tempTop.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", mPossibleTextures[i]);
				// The name clip is loaded under Audio/CharacterNames by the texture's asset name.
				tempTop.GetComponent< MatchItem >().LoadClip( mPossibleTextures[i].name );

				int rows = 1;
				int cols = 1;

				tempTop.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.0f/cols, 1.0f/rows);
				tempTop.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
			}
			else{
				tempTop.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", mPossibleTextures[(i - (count/2))]);
				tempTop.GetComponent< MatchItem >().LoadClip( mPossibleTextures[(i - (count/2))].name );
				
                int rows = 1;
                int cols = 1;
				
				tempTop.GetComponent<Renderer>().material.mainTextureScale = new Vector2(1.0f/cols, 1.0f/rows);
				tempTop.GetComponent<Renderer>().material.mainTextureOffset = new Vector2(0, 0);
			}

			mCovers.Add(temp);
			mHiddenObjects.Add(tempTop);
		}

        ArrangeHiddenObjects();
	}

	private int ItemsPerRow;
    /// <summary>
    /// Only the items are shuffled and covers keep creation order, so the shuffle decides which
    /// cover hides which item.
    /// </summary>
    void ArrangeHiddenObjects(){
        mHiddenObjects.Shuffle();
		int colCount = -1;

		switch(difficulty){
		case HARD:
			ItemsPerRow = 4;
			break;
		case EASY:
			ItemsPerRow = 2;
			break;
		case MEDIUM:
			ItemsPerRow = 3;
			break;
		}

        float tmpX = 0;
        float tmpZ = 0;
        for (int i = 0; i < mHiddenObjects.Count; i++) {
			// colCount starts at -1, so the first item moves it to 0; each run of ItemsPerRow
			// items shares one x and steps 0.45 along z.
			if( i % ItemsPerRow == 0){
				colCount++;
			}
			// The item is placed at x 10 before parenting, so it stays offset from its cover as
			// the cover moves until BoxHit brings it out.
			mHiddenObjects[i].transform.position = new Vector3(10, 0, 0);
			mHiddenObjects[i].transform.parent =  mCovers[i].transform;
			// On EASY (2 per row) the covers get x values -0.75, -0.25 and 0.25 and z values 0 and
			// 0.45.
			mCovers[i].transform.position = new Vector3((colCount * 0.5f) - 0.75f, 0.3f, (i % ItemsPerRow) * 0.45f);
            tmpX += mCovers[i].transform.position.x;
            tmpZ += mCovers[i].transform.position.z;
            // This must follow the positioning, because SetCoveringItem records the cover's
            // current position as its start position.
            mCovers[i].GetComponent<MatchItemCover>().SetCoveringItem(mHiddenObjects[i].GetComponent<MatchItem>());
		}
        tmpX /= mHiddenObjects.Count;
        tmpZ /= mHiddenObjects.Count;
        // The camera sits 2.1 above the mean cover position; on EASY that is (-0.25, 2.1, 0.195).
        GameObject.Find("Main Camera").transform.position = new Vector3(tmpX, 2.1f, tmpZ - .03f);
	}
	
	/// <summary>
	/// This also empties the touched list and zeroes matchCount, so the next board starts with no
	/// open covers or matches.
	/// </summary>
	private void DestroyAndClearAllObjects(){
		for( int i = 0; i < mHiddenObjects.Count; i++ ){
			Destroy( mHiddenObjects[i] );
			Destroy( mCovers[i] );
		}
		
		mHiddenObjects.Clear();
		mCovers.Clear();
		mTouchedCovers.Clear();
		matchCount = 0;
	}
	
	/// <summary>
	/// Returns false only when the cover already open is touched again; every other path returns
	/// true.
	/// </summary>
	public bool BoxHit( MatchItemCover hitBox )
	{
		// For the first cover of a try, the shell is shown open and its item is moved to 0.03
		// right of and 0.1 above the cover.
		if( mTouchedCovers.Count == 0 ){
			mTouchedCovers.Add( hitBox ); 
			hitBox.GetComponent<MeshRenderer>().material = mShellBottomMaterial;
			hitBox.CoveredItem.transform.position = hitBox.transform.position + new Vector3(0.03f, 0.1f, 0);
			if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
			{
				AudioClip tempAudio = (AudioClip)Resources.Load ("Audio/Matching/SFX_Matching_Shell_Open");
				AudioManagerScript.PlayClip(tempAudio);
			}
		
			return true;
		}
		else if( mTouchedCovers.Count == 1 ){
			// Ids are unique on a board, so equal ids mean the same cover was touched twice, and
			// nothing changes.
			if( mTouchedCovers[0].CoveredId == hitBox.CoveredId){ return false;}
			hitBox.GetComponent<MeshRenderer>().material = mShellBottomMaterial;
			hitBox.CoveredItem.transform.position = hitBox.transform.position + new Vector3(0.03f, 0.1f, 0);
			// Two covers match when their ids differ by exactly count/2 in either direction; with
			// 12 covers, ids 2 and 8 match but 2 and 5 do not.
			if( mTouchedCovers[0].CoveredId == hitBox.CoveredId + (mCovers.Count / 2)
				|| mTouchedCovers[0].CoveredId == hitBox.CoveredId - (mCovers.Count / 2) ){
				if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
				{
					AudioClip tempAudio = (AudioClip)Resources.Load ("Audio/Puzzle/SFX_UI_Pair_Matched");
					AudioManagerScript.PlayClip(tempAudio);
					hitBox.CoveredItem.PlayClip();
				}
				
				// Deactivated covers ignore later touches, so a found pair stays open.
				mTouchedCovers[0].DeActivate(); hitBox.DeActivate();
				matchCount++;
				mTouchedCovers[0].StartWiggle(); hitBox.StartWiggle();
				mTouchedCovers.Clear();
				
				Debug.Log( "Matches: " + matchCount );
				Debug.Log( "Count: " + count );
				
				// Finding the last of the count/2 pairs starts the win sequence.
				if( matchCount >= count/2 ){
					mGameReset = false;
					StartCoroutine(GameCompleted());
				}
				
				return true;
			}
			
			// On a mismatch, the second cover joins the list, making two; further touches fall
			// through with no effect until WrongAnswer empties the list.
			mTouchedCovers.Add(hitBox);	

			if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
			{
				// Pushing sounds to queue
				AudioClip tempAudio = (AudioClip)Resources.Load ("Audio/Puzzle/SFX_UI_WrongAnswer");
				AudioManagerScript.PlayClip(tempAudio);
				
				AudioClip tempAudio2 = (AudioClip)Resources.Load ("Audio/Matching/SFX_Matching_Shell_CLose");
				AudioManagerScript.PushClipToStack(tempAudio2);
			}

			StartCoroutine(WrongAnswer());
		}
		else if( mTouchedCovers.Count == 2 ){ 
		}
		return true;
	}

    /// <summary>
    /// Waits the clip length plus 0.2 s, then wiggles every cover, waits another clip length and
    /// shows the panel; each step is skipped if a new board was built during the wait.
    /// </summary>
    IEnumerator GameCompleted()
    {
        yield return new WaitForSeconds(AudioManagerScript.currentClipLength() + 0.2f);
        if (mGameReset == false)
        {
			if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
			{
				AudioClip mCompletedClip = (AudioClip) Resources.Load("Audio/Puzzle/SFX_Puzzle_Completed");
				AudioManagerScript.PlayClip(mCompletedClip);
			}

			foreach(GameObject go in mCovers)
			{
				go.GetComponent< MatchItemCover >().WinWiggle ();
			}
			yield return new WaitForSeconds(AudioManagerScript.currentClipLength());
			if (mGameReset == false)
            	winPanel.ShowPanel();
        }
    }
	
	/// <summary>
	/// After the clip length, if two covers are still open, this restores their top material, moves
	/// each item 10 along x, undoes the 0.1 lift, and clears the list for the next try.
	/// </summary>
	IEnumerator WrongAnswer(){
		yield return new WaitForSeconds( AudioManagerScript.currentClipLength() );

		if (mTouchedCovers.Count == 2)
        {

			mTouchedCovers[0].FlipDown();
            mTouchedCovers[1].FlipDown();
            mTouchedCovers[0].GetComponent<MeshRenderer>().material = mShellTopMaterial;
            mTouchedCovers[1].GetComponent<MeshRenderer>().material = mShellTopMaterial;
            mTouchedCovers[0].CoveredItem.transform.position = mTouchedCovers[0].CoveredItem.transform.position + new Vector3(10.0f, -0.1f, 0);
            mTouchedCovers[1].CoveredItem.transform.position = mTouchedCovers[1].CoveredItem.transform.position + new Vector3(10.0f, -0.1f, 0);
            mTouchedCovers.Clear();
		}
		
	}
	
}
