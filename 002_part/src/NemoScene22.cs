using UnityEngine;

/// <summary>
/// Same tap gate as the previous page, without the background change.
/// </summary>
public class NemoScene22 : MonoBehaviour
{
    private StoryPlayer _storyPlayer;
    private AudioSource _narrationAudio;
    public TapInteraction myTapInteraction;


    // Update is called once per frame
    void Update()
    {
        if (_storyPlayer == null) //GET STORY PLAYER
        {
            _storyPlayer = FindObjectOfType(typeof(StoryPlayer)) as StoryPlayer; //have to do it in update since it isnt set before Start
            return;
        }

        if (_narrationAudio == null)
        {
            _narrationAudio = AudioManagerScript.Instance.GetComponent<AudioSource>();
            return;
        }
    }

    public void Touched()
    {
        // Throws if a tap arrives before Update has found the story player.
        if (_storyPlayer.ReadyForTurn == true && !SceneAudioSystem.NarrationIsPlaying())
        {
            myTapInteraction.OnTap();
            TapInteraction.ignoreNextTouch = true;

            gameObject.BroadcastMessage("ChangeState", "NemoWink");
        }
    }

}
