/*
 * Shows the static Texture, assigned before Start, on this object's material.
 */
using UnityEngine;

public class ColoringForgroundImage : MonoBehaviour {

    public static Texture2D Texture;

    void Start () 
    {
        GetComponent<Renderer>().material.mainTexture = Texture;
    }
}
