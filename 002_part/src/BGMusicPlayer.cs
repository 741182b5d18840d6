/*
 * Loops the assigned clip on this object's AudioSource when the stored
 * Globals.SettingsUseMusicSFXString value is 1, and otherwise stops that AudioSource.
 */
using UnityEngine;

public class BGMusicPlayer : MonoBehaviour
{

    public AudioClip music;
    // Use this for initialization
    void Start ()
    {
        // PlayerPrefs.GetInt returns 0 for a missing key, so music stays off until the setting is
        // saved as 1.
        if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
        {
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().clip = music;
            GetComponent<AudioSource>().Play();
        }
        else
        {
            GetComponent<AudioSource>().Stop();
        }
    }
}
