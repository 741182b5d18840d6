/*
 * A Unity component fronts a static sample-processing API for rate, tempo, pitch and sample input
 * and output. Start calls the two-argument Initialize with 44100 and 1 channel. Every method body
 * here is empty, so no call changes any state, and the queries return fixed values.
 */
using UnityEngine;

public class SoundTouch 
	: MonoBehaviour
{


    /// <summary>
    /// Unity calls Start once for the enabled component, so the fixed 44100 and 1 reach Initialize
    /// only then.
    /// </summary>
    private void Start()
    {
        Initialize(44100, 1);
    }

    public static void Initialize()
    {


 
    }

    public static void Initialize(int sampleRate, int numChannels)
    {
     
    }

    public static void SetRate(float newRate)
    {
       
    }

    public static void SetTempo(float newTempo)
    {
       
    }

    public static void SetRateChange(float newRate)
    {
    }

    public static void SetTempoChange(float newTempo)
    {
       
    }

    public static void SetPitch(float newPitch)
    {
       
    }

    public static void SetPitchOctaves(float newPitch)
    {
       
    }

    public static void SetPitchSemiTones(int newPitch)
    {
       
    }

    public static void SetPitchSemiTones(float newPitch)
    {

    }

    public static void SetChannels(uint numChannels)
    {
      
    }

    public static void SetSampleRate(uint sampleRate)
    {
      
    }

    public static void Flush()
    {
        
    }

    public static uint NumUnprocessedSamples
    {
        get
        {

			return 0;
		
        }
    }

    public static void PutSamples(float[] samples)
    {
        // The -1 count goes to the overload below, whose empty body leaves the samples unused.
        PutSamples(samples, -1);
    }

    public static void PutSamples(float[] samples, int numSamples)
    {
       
    }

    public static uint NumReadySamples
    {
        get
        {
			return 0;
           
        }
    }

    public static bool IsEmpty
    {
        get
        {
			// This stays true, matching NumReadySamples and NumUnprocessedSamples, which both
			// report 0.
			return true;
           

        }
    }

    public static void Clear()
    {
      
    }

    public static bool SetSetting(SoundTouchSetting setting, int value)
    {

		// Any setting and value gets true here, yet GetSetting returns 0, so a written value is
		// never read back.
		return true;
		
	}

    public static int GetSetting(SoundTouchSetting setting)
    {
		return 0;
      
    }

    public static uint ReceiveSamples(float[] outBuffer)
    {
       
        // Offset 0 starts at the beginning of outBuffer; the overload returns 0 received samples
        // for any buffer.
        return ReceiveSamples(outBuffer, 0);
    }

    public static uint ReceiveSamples(float[] outBuffer, uint offset)
    {
        
		return 0;
    }
}
