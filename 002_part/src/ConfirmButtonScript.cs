using UnityEngine;

/// <summary>
/// Forwards a yes or no touch on the erase prompt to the Eraser.
/// </summary>
public class ConfirmButtonScript : MonoBehaviour
{
    private Eraser eraserScript;

    public bool yesButton;

    // Use this for initialization
    void Start()
    {
        eraserScript = GameObject.Find("EraseIcon").GetComponent<Eraser>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnTouched()
    {
        eraserScript.EraseConfirmation(yesButton);
    }
}
