using UnityEngine;

/// <summary>
/// Paints single black pixels on a white 768 by 768 texture where the mouse ray hits this mesh.
/// </summary>
public class DrawCanvaseScript : MonoBehaviour
{
    private Texture2D drawTexture;
    private Camera mainCamera;

    // Use this for initialization
    void Start()
    {
        mainCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        drawTexture = new Texture2D(768, 768, TextureFormat.RGBA32, true);
        for (int x = 0; x < 768; ++x)
        {
            for (int y = 0; y < 768; ++y)
            {
                drawTexture.SetPixel(x, y, Color.white);
            }
        }

        // Apply all SetPixel calls
        drawTexture.Apply();

        // connect texture to material of GameObject this script is attached to
        GetComponent<MeshRenderer>().material.mainTexture = drawTexture;
    }

    // Update is called once per frame
    void Update()
    {
        // Set texture when mouse button is pressed
        if (Input.GetMouseButton(0))
        {
            RaycastHit hit;

            // Only a hit on this object's own mesh collider gives texture coordinates on this canvas;
            // other objects' hits (zero coordinates without a mesh collider) paint nothing.
            if (!Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out hit) || hit.collider != GetComponent<MeshCollider>())
            {
                return;
            }

            // Scale UV coordinate with pixel coordinate
            Vector2 pixelUV = hit.textureCoord;
            // Example: a UV of (0.5, 0.25) maps to pixel (384, 192).
            pixelUV.x *= drawTexture.width;
            pixelUV.y *= drawTexture.height;

            drawTexture.SetPixel((int)pixelUV.x, (int)pixelUV.y, Color.black);
            // Mipmaps are not rebuilt per stroke, keeping each frame's upload smaller.
            drawTexture.Apply(false);

            Debug.Log("Drawing at " + pixelUV.ToString());
        }
    }
}
