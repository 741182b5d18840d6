using UnityEngine;

/// <summary>
/// Script for the puzzle pieces that are shown when puzzle is finished.
/// </summary>
public class FinishedPuzzleScript : MonoBehaviour, Touchable
{

    #region Private Members

    private bool mGrowing = false;
    
    private Vector3 origScale = Vector3.zero;
    private Vector3 origPos = Vector3.zero;
    /// <summary>
    /// Growth stops once the scale's magnitude reaches 1.4 times the original.
    /// </summary>
    private float mGrowPercentage = 1.4f;
    
    private Vector3 offset = new Vector3(-2.0f, 0.0f, 0.0f);
    #endregion
    #region MonoBehaviour

    /// <summary>
    /// Init the puzzle pieces.
    /// </summary>
    private void Start()
    {
        origScale = transform.localScale;
        origPos = transform.position;
        
        gameObject.layer = LayerMask.NameToLayer("Touchable");
    }
    
    /// <summary>
    /// Updates the puzzle pieces once every frame.
    /// </summary>
    private void Update()
    {
        if (mGrowing) {
            // Grows 30% per second, compounding each frame, so 1.4 is reached in about 1.1 s.
            transform.localScale *= (1.0f + 0.3f * Time.deltaTime);
            float growProgress = transform.localScale.magnitude / origScale.magnitude;
            
            if (growProgress >= mGrowPercentage) {
                mGrowing = false;
            }
            
            growProgress -= 1.0f;
            // Maps scale progress 1.0 to 1.4 onto 0 to 1. For example, 1.2 gives 0.5, so the piece
            // is halfway to the offset.
            growProgress /= (mGrowPercentage - 1.0f);
            
            Debug.Log("Prog:" + growProgress);
            
            // The piece slides left by up to 2 units in step with its growth. Lerp clamps any
            // overshoot to the end point.
            transform.position = Vector3.Lerp(origPos, origPos + offset, growProgress);
        }
    }
    #endregion
    #region Touchable

    /// <summary>
    /// Raises the touch begin event.
    /// </summary>
    /// <param name="fingerID">Finger ID.</param>
    public void OnTouchBegin(int fingerID)
    {
        OnMouseDown();
    }

    /// <summary>
    /// Raises the touch event.
    /// </summary>
    /// <param name="fingerID">Finger ID.</param>
    public void OnTouch(int fingerID)
    {
    }

    /// <summary>
    /// Raises the touch end event.
    /// </summary>
    /// <param name="fingerID">Finger ID.</param>
    public void OnTouchEnd(int fingerID)
    {
        OnMouseUp();
    }

    /// <summary>
    /// Raises the mouse down event.
    /// </summary>
    public void OnMouseDown()
    {
        // Brings the popup forward to z = -60 so it shows in front of the puzzle.
        GameObject.Find("FinishedPopUp").transform.position = new Vector3(0, 0, -60);
    }

    /// <summary>
    /// Raises the mouse up event.
    /// </summary>
    public void OnMouseUp()
    {
    }
    #endregion
    #region Methods

    /// <summary>
    /// Shows the puzzle pieces.
    /// </summary>
    public void Show()
    {
        GetComponent<Renderer>().enabled = true;
        // Scale and position are restored before growth restarts, so each Show replays the same
        // animation.
        transform.localScale = origScale;
        transform.position = origPos;
        
        mGrowing = true;
    }

    /// <summary>
    /// Hides the puzzle pieces.
    /// </summary>
    public void Hide()
    {
        GetComponent<Renderer>().enabled = false;
        transform.localScale = origScale;
    }
    #endregion
}
