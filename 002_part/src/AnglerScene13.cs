/*
 * Plays a hand-driven PieceCycler against the fixed timetable in chompTimes. Each time the
 * accumulated scene time passes the next entry, one cycle plays. After the last entry the cycler
 * is reset and updates stop. StartOver rewinds by re-running Start.
 */
using UnityEngine;


public class AnglerScene13 : MonoBehaviour
{
    private int chompIndex;

    private float sceneTime;

    private float[] chompTimes = new float[]{ .200f, 4.440f, 6.094f, 7.714f, 9.254f, 10.842f, 12.447f, 14.035f, 15.591f, 17.244f, 18.784f, 20.389f, 20.677f };

    private bool isManagingChomps;

    private PieceCycler cycler;

    // Use this for initialization
    void Start()
    {
        chompIndex = 0;
        sceneTime = 0;
        isManagingChomps = true;

        cycler = this.GetComponent<PieceCycler>();
        cycler.IsManual = true;
        cycler.ShowFrame(0);
    }

    public void StartOver()
    {
        Start();
    }

    // Update is called once per frame
    void Update()
    {
        if (isManagingChomps == false)
        {
            return;
        }

        if (chompIndex >= chompTimes.Length)
        {
            isManagingChomps = false;
            cycler.CyclerReset();
            return;
        }

        sceneTime += Time.deltaTime;
        // At most one entry is consumed per frame, so entries close together, such as 20.389 and
        // 20.677, fire on separate frames.
        if (sceneTime >= chompTimes[chompIndex])
        {
            chompIndex++;
            cycler.PlayOneCycle();
        }
    }
}
