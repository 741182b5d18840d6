/*
 * Makes one puzzle piece draggable by touch or mouse. Start records its resting position, aims it
 * at BasePuzzle, loads its texture by PuzzleIndex and difficulty, shrinks it to 55% and loads its
 * sounds. A press starts tracking only if the static DifficultyButtonScript.trackingPiece shows no
 * piece held. Update then grows the piece and follows the pointer. A release within tolerance of
 * the target locks the piece and checks for completion. A piece that is not held shrinks and
 * glides back to startLocation.
 */
using UnityEngine;


public class PieceScript : MonoBehaviour, Touchable
{
    private bool posistioned = false;
    private bool tracking = false;
    private AudioClip mPickUpClip;
    private AudioClip mDropedClip;

    /// <summary>
    /// These clips are shared by all pieces and loaded by the first piece whose Start finds them
    /// null.
    /// </summary>
    private static AudioClip mMissplaceClip;
    private static AudioClip mCompletedClip;

    public Vector3 targetLocation = new Vector3();
    public Vector3 startLocation = Vector3.zero;
    private Vector3 offScreenPos = Vector3.zero;

    public bool isEasyPiece;
    public float tolerance = 1f;

    private Vector3 offsetDrag = Vector3.zero;
    private Vector3 originalScale = Vector3.zero;
    private Vector3 downScaleSize = Vector3.zero;
    private float downScale = .55f;

	// Use this for initialization
    void Start()
    {
        startLocation = transform.position;
        // offScreenPos keeps the scene-placed position for ResetClear, since startLocation is
        // public and can be changed.
        offScreenPos = transform.position;

        targetLocation = GameObject.Find("BasePuzzle").transform.position;
        targetLocation.z = transform.position.z;

        gameObject.layer = LayerMask.NameToLayer("Touchable");

        if (isEasyPiece == false)
        {
            // The texture path is Art/Puzzle/<index>/<name>, or
            // Art/Puzzle/<index>/Easy/Piece_<name> for easy pieces; PuzzleIndex defaults to 0.
            int index = PlayerPrefs.GetInt("PuzzleIndex", 0);
            string filepath = "Art/Puzzle/" + index + "/" + name;
            Object loadedTexture = Resources.Load(filepath, typeof(Texture2D));
            GetComponent<Renderer>().material.SetTexture("_MainTex", loadedTexture as Texture2D);
        }
        else
        {
            int index = PlayerPrefs.GetInt("PuzzleIndex", 0);
            string filepath = "Art/Puzzle/" + index + "/Easy/Piece_" + name;
            Object loadedTexture = Resources.Load(filepath, typeof(Texture2D));
            GetComponent<Renderer>().material.SetTexture("_MainTex", loadedTexture as Texture2D);
        }

        originalScale = transform.localScale;
        // The resting size is 55% of the authored scale; the piece grows back to originalScale
        // while held and snaps to it when placed.
        transform.localScale *= downScale;
        downScaleSize = transform.localScale;

        if (mMissplaceClip == null)
        {
            mMissplaceClip = Resources.Load("Audio/Puzzle/Puzzle_IncorrectPlacement") as AudioClip;
        }
        if (mCompletedClip == null)
        {
            mCompletedClip = Resources.Load("Audio/Puzzle/Puzzle_Completed") as AudioClip;
        }
        // Integer Random.Range excludes the upper bound, so each piece picks variant 1, 2 or 3.
        mPickUpClip = Resources.Load("Audio/Puzzle/Puzzle_Pickup_0" + Random.Range(1, 4)) as AudioClip;
        mDropedClip = Resources.Load("Audio/Puzzle/Puzzle_Place_0" + Random.Range(1, 4)) as AudioClip;
    }

    // Update is called once per frame
    void Update()
    {
        if (posistioned == true)
        {
            return;
        }

        if (tracking == true)
        {
            // The piece grows 3% per frame and scales offsetDrag by the same factor; from 55% it
            // reaches full size in about 21 frames (0.55 × 1.03^21 ≈ 1.02), then clamps.
            if (transform.localScale.magnitude < originalScale.magnitude)
            {
                transform.localScale *= 1.03f;
                offsetDrag *= 1.03f;

                if (transform.localScale.magnitude >= originalScale.magnitude)
                {
                    transform.localScale = originalScale;
                }
            }

            // dropped piece
            if (Input.touchCount == 0 &&
                 Input.GetMouseButton(0) == false)
            {
                tracking = false;
                DifficultyButtonScript.trackingPiece = false;
                return;
            }

            Vector3 pos = Vector3.zero;
            if (Input.touchCount >= 1)
            {
                pos = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenToWorldPoint((Vector3)Input.touches[0].position);
            }
            else
            {
                pos = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
            }
            pos.z = -.5f;
            transform.position = pos - offsetDrag;
            transform.position = new Vector3(transform.position.x, transform.position.y, -1.0f);
        }
        else if (tracking == false)
        {
            if (transform.localScale.magnitude > downScaleSize.magnitude)
            {
                transform.localScale *= .97f;
                if (transform.localScale.magnitude <= downScaleSize.magnitude)
                {
                    transform.localScale = downScaleSize;
                }
            }

            // Each frame the piece moves 5 × deltaTime of the remaining distance, about 8% at 60
            // fps, and snaps once within 1 unit.
            transform.position = Vector3.Lerp(transform.position, startLocation, 5f * Time.deltaTime);
            float len = (startLocation - transform.position).magnitude;
            if (len <= 1f)
            {
                transform.position = startLocation;
            }
        }
    }

    void OnMouseDown()
    {
        // A press is ignored while any piece is held, while this piece is already tracking, or
        // once it is placed.
        if (DifficultyButtonScript.trackingPiece == true ||
            tracking == true ||
            posistioned == true)
        {
            return;
        }

        AudioManagerScript.PlayClip(mPickUpClip, true);

        DifficultyButtonScript.trackingPiece = true;
        tracking = true;
        // offsetDrag is the pointer's world position relative to the piece; Update subtracts it so
        // the piece keeps its grab point rather than jumping.
        offsetDrag = GameObject.Find("Main Camera").GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition) - transform.position;
    }
    void OnMouseUp()
    {
        // Only a piece being dragged is dropped.
        if (tracking == false)
        {
            return;
        }
        Vector3 targetPoint = (targetLocation - transform.position);
        float len = targetPoint.magnitude;
        // tolerance is a world-space distance that counts any z difference; a hit snaps the piece
        // to the target at full scale and frees the shared flag.
        if (len <= tolerance)
        {
            AudioManagerScript.PlayClip(mDropedClip, true);

            transform.localScale = originalScale;
            posistioned = true;
            tracking = false;
            DifficultyButtonScript.trackingPiece = false;
            transform.position = targetLocation;

            if (DifficultyButtonScript.CheckForComplete() == true)
            {
                AudioManagerScript.PlayClip(mCompletedClip, true);
            }
        }
        else
        {
            // A miss only plays the sound; tracking continues until Update sees the input released
            // and sends the piece back.
            AudioManagerScript.PlayClip(mMissplaceClip, true);

        }
    }

    public void OnTouchBegin(int fingerID)
    {
        OnMouseDown();
    }

    public void OnTouch(int fingerID)
    {

    }

    public void OnTouchEnd(int fingerID)
    {
        OnMouseUp();
    }

    /// <summary>
    /// Position is left as is, so the not-tracking branch of Update glides the piece back to
    /// startLocation.
    /// </summary>
    public void Reset()
    {
        posistioned = false;
        transform.localScale = downScaleSize;
    }

    //move back to original place in level after level change
    public void ResetClear()
    {
        posistioned = false;
        transform.position = offScreenPos;
        startLocation = offScreenPos;
    }

    public Vector3 getOffsetPosition()
    {
        BoxCollider myCollider = GetComponent<BoxCollider>();
        return new Vector3(myCollider.center.x * -transform.localScale.x, myCollider.center.z * -transform.localScale.z, 0);
    }

    public bool isPositioned()
    {
        return posistioned;
    }
}
