/*
 * Brush size button: a click or a touch beginning sets the canvas brush size to this button's x
 * scale and makes the palette highlight it. The highlight is a child cylinder, slightly wider and
 * flatter than the button, whose color contrasts with the current paint color.
 */
using UnityEngine;

public class PaletteSizeScript : MonoBehaviour, Touchable
{
    private RenderCanvaseScript canvaseScript;
    private PaletteScript paletteScript;
    private Color myColor;

    private GameObject backerObject;

    void Start()
    {
        canvaseScript = GameObject.Find("RenderTextureCanvase").GetComponent<RenderCanvaseScript>();
        paletteScript = GameObject.Find("PaletteBase").GetComponent<PaletteScript>();

        //Sets up the brush selected visual
        backerObject = GameObject.CreatePrimitive(PrimitiveType.Cylinder);
        // Scale plus (2, -0.5, 2): a 15-unit button gets a 17 x 14.5 x 17 backer.
        backerObject.transform.localScale = this.transform.localScale + (new Vector3(2, -.5f, 2));
        backerObject.transform.rotation = Quaternion.Euler(90.0f, 0.0f, 0.0f);
        backerObject.transform.parent = this.transform;
        backerObject.transform.position = this.transform.position;
        backerObject.GetComponent<MeshRenderer>().material.color = Color.black;

        this.gameObject.layer = LayerMask.NameToLayer("Touchable");
    }

    void Update()
    {
    }

    void OnMouseDown()
    {
        canvaseScript.SetBrushSize(transform.localScale.x);
        paletteScript.SetActiveSize(this.gameObject);
    }

    public void SetColor(Color i_color)
    {
        //Checks the paint color, to make the brush tip contrast with it, as well as the sprite mask
        myColor = i_color;
        GetComponent<MeshRenderer>().material.color = myColor;

        // Before Start, canvaseScript is null and the backer does not exist yet, so only the
        // button's own tint is set.
        if (canvaseScript != null)
        {
            Color pencilColor = canvaseScript.GetPaintColor();

            // The backer uses the inverse of the canvas paint color, not i_color: paint (1, 0.5,
            // 0) gives (0, 0.5, 1).
            backerObject.GetComponent<MeshRenderer>().material.color = new Color(1f - pencilColor.r, 1f - pencilColor.g, 1f - pencilColor.b);
        }
    }

    public void SetActive(bool i_on)
    {
        if (i_on)
        {
            backerObject.GetComponent<Renderer>().enabled = true;
        }
        else
        {
            backerObject.GetComponent<Renderer>().enabled = false;
        }
    }


    #region Touchable Interface
    public void OnTouchBegin(int fingerID)
    {
        OnMouseDown();
    }

    public void OnTouch(int fingerID)
    {
    }

    public void OnTouchEnd(int fingerID)
    {
    }
    #endregion

}
