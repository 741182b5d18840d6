/*
 * Runs a delayed open sequence for this button. The coroutine started in Start waits until no
 * object named BackerSheet exists, then waits waitForSeconds more. It then broadcasts GoToState2
 * to this object and its children, plays the open sound when the setting is 1, and sets HasOpened.
 * The UIButton input delegate plays the close sound on press and the open sound on release-off.
 */
using UnityEngine;
using System.Collections;

public class MainMenuButtonScript : MonoBehaviour {
    public float waitForSeconds;
    public AudioClip OpenClamSound;
    public AudioClip CloseClamSound;
    
    public bool HasOpened
    {
        get;
        set;
    }
	// Use this for initialization
	void Start () {
        StartCoroutine("OpenClam");
        GetComponent<UIButton>().AddInputDelegate(PlaySound);
	}

    IEnumerator OpenClam()
    {
        // The coroutine polls every 0.1 s, so the wait ends within about 0.1 s of BackerSheet's
        // removal.
        while (GameObject.Find("BackerSheet") != null)
        {
            yield return new WaitForSeconds(0.1f);
        }
        yield return new WaitForSeconds(waitForSeconds);
        BroadcastMessage("GoToState2");
        if ( PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1 )
            AudioManagerScript.PlayClip(OpenClamSound);
        HasOpened = true;
    }
	
	// Update is called once per frame
	void Update () {
	    
	}

    private void PlaySound(ref POINTER_INFO ptr)
    {
            if ( PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 0 )
                return;
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS)
        {
            AudioManagerScript.PlayClip(CloseClamSound);
        }
        else if (ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF)
        {
            AudioManagerScript.PlayClip(OpenClamSound);
        }
    }

    void OnDestroy()
    {
        CloseClamSound = null;
        OpenClamSound = null;
        Destroy(GetComponent<AudioSource>());
    }
}
