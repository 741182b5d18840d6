/*
 * Builds the on-screen palette at start: sixteen cylinder color buttons under a new
 * "PaletteParent" object, each given a PaletteButtonScript and a color from mColors, and two brush
 * size buttons with PaletteSizeScript. Afterwards it forwards color changes to both size buttons
 * and shows the highlight only on the chosen size button.
 */
using UnityEngine;
using System.Collections.Generic;

public class PaletteScript : MonoBehaviour
{
    private List<GameObject> mColorButtons = new List<GameObject>();

    private List<GameObject> mScaleButtons = new List<GameObject>();

    /// <summary>
    /// Indexed in step with mColorButtons, so it needs at least sixteen entries for the loop below.
    /// </summary>
    private List<Color> mColors = new List<Color>();

    void Start()
    {
        int colorRow = -1;
        int colorIndex = 0;

        mColors.Add(new Color(255, 0, 0));
        mColors.Add(new Color(0, 255, 0));
        mColors.Add(new Color(0, 0, 255));

        mColors.Add(new Color(255, 255, 255));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));
        mColors.Add(new Color(0, 0, 0));

        GameObject paletteParent = new GameObject("PaletteParent");

        for (int i = 0; i < 16; i++)
        {
            // Three buttons per row: every third index starts a new row and resets the column, so
            // i = 4 lands at row 1, column 1, at (-110, 60, 115), and the sixteenth button sits
            // alone in row 5.
            if (i % 3 == 0)
            {
                colorRow += 1;
                colorIndex = 0;
            }

            mColorButtons.Add(GameObject.CreatePrimitive(PrimitiveType.Cylinder));
            mColorButtons[i].name = "PaintPalleteColor_" + i.ToString();
            mColorButtons[i].transform.localScale = new Vector3(15.0f, 15.0f, 15.0f);
            mColorButtons[i].transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
            mColorButtons[i].transform.position = new Vector3(-140.0f, 80.0f, 115) + (new Vector3(colorIndex * 30.0f, (-colorRow * 20.0f), 0));

            colorIndex += 1;
            mColorButtons[i].transform.parent = paletteParent.transform;
            // SetColor runs right after AddComponent, before the button's own Start has run.
            mColorButtons[i].AddComponent<PaletteButtonScript>();
            mColorButtons[i].GetComponent<PaletteButtonScript>().SetColor(mColors[i]);
        }

        mScaleButtons.Add(GameObject.CreatePrimitive(PrimitiveType.Cylinder));
        // Each size button paints with its x scale, so 15 here and 5 for the second button.
        mScaleButtons[0].AddComponent<PaletteSizeScript>();
        mScaleButtons[0].transform.localScale = new Vector3(15.0f, 15.0f, 15.0f);
        mScaleButtons[0].transform.position = new Vector3(-140.0f, -80.0f, 115);
        mScaleButtons[0].transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
        mScaleButtons[0].GetComponent<PaletteSizeScript>().SetColor(Color.black);
        mScaleButtons[0].name = "ScaleButton_1";

        mScaleButtons.Add(GameObject.CreatePrimitive(PrimitiveType.Cylinder));
        mScaleButtons[1].AddComponent<PaletteSizeScript>();
        mScaleButtons[1].transform.localScale = new Vector3(5.0f, 5.0f, 5.0f);
        mScaleButtons[1].transform.position = new Vector3(-110.0f, -80.0f, 110);
        mScaleButtons[1].transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
        mScaleButtons[1].GetComponent<PaletteSizeScript>().SetColor(Color.black);
        mScaleButtons[1].name = "ScaleButton_2";
    }

    void Update()
    {
    }
    
    /// <summary>
    /// Passes the color to both size buttons; each also recolors its highlight from the canvas
    /// paint color.
    /// </summary>
    public void setColorForScaleButtons(Color i_color)
    {
        mScaleButtons[0].GetComponent<PaletteSizeScript>().SetColor(i_color);
        mScaleButtons[1].GetComponent<PaletteSizeScript>().SetColor(i_color);
    }
    
    /// <summary>
    /// Clears both highlights, then turns on the one for the given object, which must carry a
    /// PaletteSizeScript.
    /// </summary>
    public void SetActiveSize(GameObject activeSize)
    {
        mScaleButtons[0].GetComponent<PaletteSizeScript>().SetActive(false);
        mScaleButtons[1].GetComponent<PaletteSizeScript>().SetActive(false);
        
        activeSize.GetComponent<PaletteSizeScript>().SetActive(true);
    }
}
