using UnityEngine;

/// <summary>
/// Shows the erase prompt and pauses painting until the reader answers.
/// </summary>
public class Eraser : MonoBehaviour
{
    // Reference to the confirmation object so we can turn it off/on
    public GameObject erasePromptObject;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnTouched()
    {
        // Painting is off while the prompt is visible so taps on it do not paint.
        GameObject.Find("RenderTextureCanvase").GetComponent<RenderCanvaseScript>().AllowPainting = false;

        // Make the prompt object which is always on appear in view
        erasePromptObject.transform.position = new Vector3(0, 0, 80);
    }

    public void EraseConfirm()
    {
        EraseConfirmation(true);
    }

    public void EraseNoConfirm()
    {
        EraseConfirmation(false);
    }

    // Return the prompt back to off screen
    public void EraseConfirmation(bool i_erase)
    {
        // Moving the prompt away hides it, since the object stays active.
        erasePromptObject.transform.position = new Vector3(0, 225, 200); ;

        if (i_erase)
        {
            GameObject.Find("RenderTextureCanvase").GetComponent<RenderCanvaseScript>().EraseOn();
        }

        // Painting is re-enabled whichever answer was given.
        GameObject.Find("RenderTextureCanvase").GetComponent<RenderCanvaseScript>().AllowPainting = true;
    }
}
