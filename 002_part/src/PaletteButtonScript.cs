/*
 * Palette color button: selecting it plays a select sound when sound is enabled, sends its color
 * to the canvas, tints the four brush tip materials and moves the selection marker beside it.
 */
using UnityEngine;

public class PaletteButtonScript : MonoBehaviour
{
    private RenderCanvaseScript canvaseScript;
    public Color myColor;

    private GameObject buttonSelect;

    private Material smallBrushTipMat;
    private Material largeBurshTipMat;

    private Material smallBrushTipMatFaded;
    private Material largeBurshTipMatFaded;

    void Start()
    {
        canvaseScript = GameObject.Find("RenderTextureCanvase").GetComponent<RenderCanvaseScript>();
        smallBrushTipMat = GameObject.Find("SmallBrushTip").GetComponent<Renderer>().material;
        largeBurshTipMat = GameObject.Find("LargeBrushTip").GetComponent<Renderer>().material;
        smallBrushTipMatFaded = GameObject.Find("SmallBrushTipFaded").GetComponent<Renderer>().material;
        largeBurshTipMatFaded = GameObject.Find("LargeBrushTipFaded").GetComponent<Renderer>().material;
        buttonSelect = GameObject.Find("ButtonSelected");

        // The button whose color equals this one, with alpha 0, selects itself at start.
        if (myColor == new Color(253.0f / 255, 112.0f / 255, 37.0f / 255, 0))
        {
            OnTouched();
        }
    }

    void Update()
    {
    }

    void OnTouched()
    {
        if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
        {
            Object tempObject = Resources.Load("Audio/Coloring/SFX_UI_Color_Select");

            AudioManagerScript.PlayClip(tempObject as AudioClip, true, false);
        }

        canvaseScript.SetPaintColor(myColor);
        // The paint color keeps its own alpha, but the tips are shown opaque and the faded tips at
        // alpha 0.4.
        Color newSmallColor = myColor;
        newSmallColor.a = 1;
        smallBrushTipMat.color = newSmallColor;
        largeBurshTipMat.color = newSmallColor;
        Color newSmallColorFaded = newSmallColor;
        newSmallColorFaded.a = .4f;
        smallBrushTipMatFaded.color = newSmallColorFaded;
        largeBurshTipMatFaded.color = newSmallColorFaded;

        // The marker sits 1.135 units left of the button and 0.1 further on z, so a button at
        // (-140, 80, 115) puts it at (-141.135, 80, 115.1).
        Vector3 movePos = transform.position;
        movePos.z += .1f;
        movePos.x -= 1.135f;
        buttonSelect.transform.position = movePos;
    }

    public void SetColor(Color i_color)
    {
        myColor = i_color;
        GetComponent<MeshRenderer>().material.color = myColor;
    }

}
