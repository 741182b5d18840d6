/*
 * Runs a timetable across every PieceCycler on the object. Start puts each cycler in manual mode
 * on frame 0. Update plays one cycle on all of them each time the scene time passes the next
 * clawTimes entry. After the fourth entry it hands them back with a reset.
 */
using UnityEngine;


public class CrabScene24 : MonoBehaviour
{
    private int clawIndex;

    private float sceneTime;

    private float[] clawTimes = new float[] { 1.44f, 4.384f, 7.469f, 8.600f };

    private bool isManagingClaws;

    private PieceCycler[] cycler;

    // Use this for initialization
    void Start()
    {
        clawIndex = 0;
        sceneTime = 0;
        isManagingClaws = true;

        cycler = this.gameObject.GetComponents<PieceCycler>();
        for (int i = 0; i < cycler.Length; i++)
        {
            cycler[i].IsManual = true;
            cycler[i].ShowFrame(0);
        }
    }

    public void StartOver()
    {
        Start();
    }

    // Update is called once per frame
    void Update()
    {
        if (isManagingClaws == false)
        {
            return;
        }

        if (clawIndex >= clawTimes.Length)
        {
            isManagingClaws = false;
            for (int i = 0; i < cycler.Length; i++ )
            {
                // Unlike in the timed phase, the cyclers leave manual mode here before CyclerReset
                // is called.
                cycler[i].IsManual = false;
                cycler[i].CyclerReset();
            }
            return;
        }

        sceneTime += Time.deltaTime;
        if (sceneTime >= clawTimes[clawIndex])
        {
            ++clawIndex;
            for (int i = 0; i < cycler.Length; i++)
            {
                cycler[i].PlayOneCycle();
            }
        }
    }
}
