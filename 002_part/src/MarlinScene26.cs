/*
 * Replays the marlin's icon animation when touched and plays the net's two states alongside. Start
 * waits for the net clone next to this object, then takes the replay span from key frame index 2
 * to the last key frame of the current transition; Touched starts the replay, which Update
 * advances each frame until it passes the last key time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MarlinScene26 : MonoBehaviour 
{
	private AnimatedIcon marlinIcon;
    private Transform net;
    private bool isReplaying;
    private float currentTimeOfReplay;

    private KeyFrame firstFrame;
    private KeyFrame lastFrame;
	
	private GyroDeviation gyro;
	
	private TapInteraction myTapInteraction;
	
	// Use this for initialization
	IEnumerator Start () 
	{
		marlinIcon = gameObject.GetComponent<AnimatedIcon>();
		myTapInteraction = gameObject.GetComponent<TapInteraction>();
		
		gyro = gameObject.GetComponent<GyroDeviation>();
		while(net == null) 
		{
			net = transform.parent.FindChild("Net(Clone)");
			yield return new WaitForSeconds (0.1f);
		}
		
		List<KeyFrame> keyFrames = marlinIcon.KeyFrames[marlinIcon.CurrentTransition];
		firstFrame = keyFrames[2];
		lastFrame = keyFrames[keyFrames.Count - 1];
	}
	
	// Update is called once per frame
	void Update () 
	{
        if(!isReplaying)
            return;

        // Past the end the icon is snapped to the last key time; the gyro offset is added after
        // each move in both branches.
        if(currentTimeOfReplay > lastFrame.KeyTime)
        {
            isReplaying = false;
            marlinIcon.MoveToExactTime(lastFrame.KeyTime);
            transform.position += gyro.offset;
        }
        else
        {
            currentTimeOfReplay += Time.deltaTime;
            marlinIcon.MoveToExactTime(currentTimeOfReplay);
            transform.position += gyro.offset;
        }
	}
    
    public void Touched()
    {
        gameObject.GetComponent<StateAnimationManager>().ReplayState();
        isReplaying = true;
        currentTimeOfReplay = firstFrame.KeyTime;
        net.gameObject.BroadcastMessage("GoToState1");
        if(!SceneAudioSystem.NarrationIsPlaying())
            myTapInteraction.DoFlash(true);
        
        // Cancels a pending NetAnimation so repeated taps restart the 0.64 s wait for GoToState2
        // instead of stacking it.
        StopAllCoroutines();
        StartCoroutine(NetAnimation());
    }
    
    IEnumerator NetAnimation() {
        yield return new WaitForSeconds (0.64f);
        net.gameObject.BroadcastMessage("GoToState2");
    }
}
