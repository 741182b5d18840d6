/*
 * Restores and saves a coloring canvas as a PNG in the persistent data folder, keyed by the
 * "ColoringIndex" preference. PreLoadCanvas fills the shared static texture from a file, and Start
 * then shows that texture, if one was loaded, on the "CanvasLoader" renderer for one frame.
 * SaveCanvas copies the render texture on this object's material to the same file name when the
 * app pauses or quits.
 */
using UnityEngine;
using System.Collections;

public class CanvasLoader : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; null when PreLoadCanvas found no file or has not run.
    /// </summary>
    static Texture2D canvas;

    GameObject loader;
    RenderTexture renderTexture;
    int id;

    void Start()
    {
        id = PlayerPrefs.GetInt("ColoringIndex");
        loader = GameObject.Find("CanvasLoader");
        renderTexture = GetComponent<Renderer>().material.mainTexture as RenderTexture;

        StartCoroutine(FlashRenderTexture(GameObject.Find("RenderTextureCanvase").GetComponent<Renderer>().material.mainTexture as Texture2D));

        // Both flashes start in the same frame, so when a saved canvas was loaded it is the
        // texture shown in that frame.
        if(canvas != null)
        {
            StartCoroutine(FlashRenderTexture(canvas));
        }
    }

    IEnumerator FlashRenderTexture(Texture2D texture)
    {
        loader.GetComponent<Renderer>().material.mainTexture = texture;
        loader.GetComponent<Renderer>().enabled = true;
        yield return null;
        loader.GetComponent<Renderer>().enabled = false;
    }

    public IEnumerator SaveCanvas()
    {
        string path = Application.persistentDataPath + "/" + id + ".png";
        print("Save: " + path);

        using (System.IO.BinaryWriter writer = new System.IO.BinaryWriter(System.IO.File.Create(path)))
        {
            print("render texture: " + renderTexture);
            if(renderTexture == null)
            {
                yield break;
            }

            // ReadPixels copies from the active render texture, so it is set first and cleared
            // afterwards.
            RenderTexture.active = renderTexture;
            Texture2D texture = new Texture2D(renderTexture.width, renderTexture.height);

            print("pre read pixels");

            texture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0);

            print("post read pixels");

            print("post yield");


            texture.Apply();

            writer.Write(texture.EncodeToPNG());

            Destroy(texture);
            RenderTexture.active = null;
        }
    }

    IEnumerator OnApplicationPause(bool isPausing)
    {
        print("On Pause");
        if (isPausing)
        {
            yield return StartCoroutine(SaveCanvas());
        }
    }

    IEnumerator OnApplicationQuit()
    {
        print("Quit");
        yield return StartCoroutine(SaveCanvas());
        print("QuitSavE");
    }


    /// <summary>
    /// The file name must match SaveCanvas: id 3 reads persistentDataPath/3.png.
    /// </summary>
    public static IEnumerator PreLoadCanvas(int id)
    {
        WWW www = new WWW("file://" + Application.persistentDataPath + "/" + id + ".png");
        yield return www;

        if (www.error != null)
        {
            print("Nothing to load");
            canvas = null;
        }
        else
        {
            print("Loaded Texture");
            canvas = www.texture;
        }
    }
}
