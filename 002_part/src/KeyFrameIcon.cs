/// <summary>
/// Marks one keyframe time: it joins the Touchable layer at Start, turns red when active and black
/// otherwise, and a click or touch start makes its time the manager's active keyframe time.
/// </summary>
public class KeyFrameIcon : UnityEngine.MonoBehaviour, Touchable {
    public float KeyTime { get; set; }

    public KeyFrameManager KeyFrameManager { get; set; }

    void Start()
    {
        gameObject.layer = UnityEngine.LayerMask.NameToLayer("Touchable");
    }

    void Update()
    {
    }

    public void SetAsActive()
    {
        GetComponent<UnityEngine.Renderer>().material.color = UnityEngine.Color.red;
    }

    public void SetAsInactive()
    {
        GetComponent<UnityEngine.Renderer>().material.color = UnityEngine.Color.black;
    }

    void OnMouseDown()
    {
        // If the focused icon already has a keyframe at the current time, that frame is stored
        // before the active time switches.
        if (KeyFrameManager.StoryEditor.CurrentScene.FocusedAnimatedIcon.HasKeyFrameAtTime(KeyFrameManager.GetCurrentTime()))
        {
            KeyFrameManager.StoryEditor.CurrentScene.FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
        }

        KeyFrameManager.SetActiveKeyFrameTime(KeyTime);
    }
    public void OnTouch(int fingerID)
    {
    }

    public void OnTouchBegin(int fingerID)
    {
        OnMouseDown();

    }

    public void OnTouchEnd(int fingerID)
    {
    }
}
