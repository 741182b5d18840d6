/*
 * Keeps four child markers on the corners of this camera's view, pulled toward the main camera.
 * Start caches the children named TopLeft, TopRight, BottomLeft and BottomRight, shrinks them and
 * places them; Update places them again only on frames when this object has moved.
 */
using UnityEngine;

public class CameraView : MonoBehaviour
{
    public GameObject TopLeft        { get; private set; }
    public GameObject TopRight       { get; private set; }
    public GameObject BotLeft        { get; private set; }
    public GameObject BotRight       { get; private set; }
    private GameObject _background;

    public GameObject Background
    {
        get
        {
            if (_background == null)
                _background = GameObject.FindGameObjectWithTag("Background");
            return _background;
        }
        set { _background = value; }
    }

    private Vector3 lastPosition;
    private Camera cam;

	
	void Start ()
	{
        TopLeft     = transform.FindChild("TopLeft").gameObject;
        TopRight    = transform.FindChild("TopRight").gameObject;
        BotLeft     = transform.FindChild("BottomLeft").gameObject;
        BotRight    = transform.FindChild("BottomRight").gameObject;
        
        cam             = gameObject.GetComponent("Camera") as Camera;
        lastPosition    = transform.position;
        
        // Scale multiplies the current scale by 0.02, so a second call would shrink the markers
        // again.
        Scale();
        UpdateCorners();
    }

    private void Scale()
    {
        foreach (var child in transform)
        {
            ((Transform)child).localScale *= 0.02f;
        }
    }

    public void Show()
    {
        foreach (var child in transform)
        {
            ((Transform)child).GetComponent<Renderer>().enabled = true;
        }
    }

    public void Hide()
    {
        foreach (var child in transform)
        {
            ((Transform)child).GetComponent<Renderer>().enabled = false;
        }
    }
	
	void Update ()
	{
		if (lastPosition != transform.position)
        {
            UpdateCorners();
            // Recorded even when UpdateCorners left early for lack of a background, so no retry
            // happens until the camera moves again.
            lastPosition = transform.position;
        }
	}

    private void UpdateCorners()
    {
        if (Background == null)
        {
            return;
        }

        // Viewport z is a distance from the camera, so the corners sit 0.01 short of the
        // background's depth offset.
        float z = Background.transform.position.z - cam.transform.position.z - 0.01f;
        UpdateCorner(BotLeft,  new Vector3(0f, 0f, z));
        UpdateCorner(TopLeft,  new Vector3(0f, 1f, z));
        UpdateCorner(TopRight, new Vector3(1f, 1f, z));
        UpdateCorner(BotRight, new Vector3(1f, 0f, z));
    }

    private void UpdateCorner(GameObject cornerObject, Vector3 viewportPos)
    {
        var worldPos = cam.ViewportToWorldPoint(viewportPos);

        var ray = new Ray(worldPos, Camera.main.transform.position - worldPos);

        // Slides the point along the line to the main camera until it is 3 units short of it: a
        // point 10 units away gives GetPoint(7), which leaves it 3 units from the main camera.
        worldPos = ray.GetPoint(Vector3.Distance(Camera.main.transform.position, worldPos) - 3.0f);

        cornerObject.transform.position = worldPos;
    }
}
