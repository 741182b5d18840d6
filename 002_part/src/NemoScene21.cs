/*
 * Looks up the story player and narration audio lazily, and makes the fish wink either after a
 * fixed delay or on touch. A wink broadcasts "ChangeState" with "NemoWink" and, 4.51 s later,
 * sends "State2" to the sibling "BG(Clone)".
 */
using UnityEngine;
using System.Collections;

public class NemoScene21 : MonoBehaviour {
    private StoryPlayer _storyPlayer;
    private AudioSource _narrationAudio;
    public TapInteraction myTapInteraction;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Each Update fills at most one reference and returns, so the audio source is fetched only
        // on a later frame than the story player.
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

	public void NemoDead()
	{
		gameObject.BroadcastMessage("ChangeState", "NemoDead2");
	}

    public void NemoWink()
    {
        StartCoroutine(WinkDelay());
    }

    /// <summary>
    /// Waits 10 s, starts the wink, then waits the same 4.51 s as Touched before switching the
    /// background.
    /// </summary>
    private IEnumerator WinkDelay()
    {
        yield return new WaitForSeconds(10.0f);

        gameObject.BroadcastMessage("ChangeState", "NemoWink");

        yield return new WaitForSeconds(4.51f);

        // FindChild on the parent finds a sibling by its exact clone name.
        GameObject blueCloud = transform.parent.FindChild("BG(Clone)").gameObject;
        blueCloud.BroadcastMessage("State2");


    }

    /// <summary>
    /// As an iterator, its body runs only when enumerated, for example by StartCoroutine. It reads
    /// _storyPlayer, which is null until an Update has found it.
    /// </summary>
    public IEnumerator Touched()
    {
        if (_storyPlayer.ReadyForTurn == true && !SceneAudioSystem.NarrationIsPlaying())
        {
            print("Touched!");
            myTapInteraction.OnTap();
            // The static flag is set after OnTap has run.
            TapInteraction.ignoreNextTouch = true;
            
            gameObject.BroadcastMessage("ChangeState", "NemoWink");

            yield return new WaitForSeconds(4.51f);
            GameObject blueCloud = transform.parent.FindChild("BG(Clone)").gameObject;
            blueCloud.BroadcastMessage("State2");
        }
    }
}
