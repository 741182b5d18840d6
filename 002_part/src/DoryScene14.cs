/*
 * Controls which of four eye PieceCyclers is visible and hides them all while the Blink
 * component's closed-eye object is active. Start stops the DoryNode animation, maps Ireses01 to
 * Ireses04 onto the Eye enum order and caches that object. Update re-enables the current eye on
 * each frame the eyes are open. The private methods switch the current eye or play the "in" and
 * "out" clips.
 */
using UnityEngine;


public class DoryScene14 : MonoBehaviour 
{
    private enum Eye
    {
        ForwardDown,
        Up,
        Forward,
        Side
    }

    private PieceCycler[] eyes;
    private Eye currentEye;

    private GameObject blinkBody;

    void Start()
    {
        Animation anim = transform.Find("DoryNode").GetComponent<Animation>();
        anim.Stop();

        // Slot order must match the Eye enum, since ShowCurrentEyes indexes by its value:
        // ForwardDown 0, Up 1, Forward 2, Side 3.
        eyes = new PieceCycler[4];
        PieceCycler[] cyclers = gameObject.GetComponents<PieceCycler>();
        foreach (PieceCycler cycler in cyclers)
        {
            if (cycler.Identifier == "Ireses01")
            {
                eyes[0] = cycler;
            }
            else if (cycler.Identifier == "Ireses02")
            {
                eyes[1] = cycler;
            }
            else if (cycler.Identifier == "Ireses03")
            {
                eyes[2] = cycler;
            }
            else if (cycler.Identifier == "Ireses04")
            {
                eyes[3] = cycler;
            }
        }

        blinkBody = gameObject.GetComponent<Blink>().BlinkClosed;
    }

    void Update()
    {
        // This is checked every frame, so while the eyes are open EnableCycle is called again on
        // every frame.
        if (blinkBody.active)
        {
            foreach (PieceCycler pc in eyes)
            {
                pc.DisableAll();
            }
        }
        else
        {
            ShowCurrentEyes();
        }
    }

    private void PlayAnimIn()
    {
        Animation anim = transform.Find("DoryNode").GetComponent<Animation>();
        // PlayMode.StopAll stops any other clip on the node before this one starts.
        anim.Play("in", PlayMode.StopAll);
    }

    private void PlayAnimOut()
    {
        Animation anim = transform.Find("DoryNode").GetComponent<Animation>();
        anim.Play("out", PlayMode.StopAll);
    }

    private void ForwardEyes()
    {
        DisableEyes();
        currentEye = Eye.Forward;
        ShowCurrentEyes();
    }

    private void UpEyes()
    {
        DisableEyes();
        currentEye = Eye.Up;
        ShowCurrentEyes();
    }

    private void ForwardDownEyes()
    {
        DisableEyes();
        currentEye = Eye.ForwardDown;
        ShowCurrentEyes();
    }

    private void SideEyes()
    {
        DisableEyes();
        currentEye = Eye.Side;
        ShowCurrentEyes();
    }

    private void ShowCurrentEyes()
    {
        // this allows us to only cycle the current eye's pieces
        eyes[(int)currentEye].EnableCycle();
    }

    private void DisableEyes()
    {
        foreach (PieceCycler pc in eyes)
        {
            pc.DisableAll();
        }
    }
}
