/*
 * Plays a randomly chosen big or small swim clip as a one-shot. It first sets spatialBlend to 0,
 * so the sound plays as 2D regardless of the source's position.
 */
using UnityEngine;

public class DorySwimSounds : MonoBehaviour
{
    public AudioClip[] BigSwimSounds;
    public AudioClip[] SmallSwimSounds;

    void PlaySwimSound()
    {
        GetComponent<AudioSource>().spatialBlend = 0;
        // The integer Random.Range excludes its upper bound, so every index is valid. The array
        // must not be empty.
        GetComponent<AudioSource>().PlayOneShot(BigSwimSounds[Random.Range(0, BigSwimSounds.Length)]);
    }

    void PlaySmallSwimSound()
    {
        GetComponent<AudioSource>().spatialBlend = 0;
        GetComponent<AudioSource>().PlayOneShot(SmallSwimSounds[Random.Range(0, SmallSwimSounds.Length)]);
    }
}
