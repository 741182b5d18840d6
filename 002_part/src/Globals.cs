using UnityEngine;

public class Globals : MonoBehaviour 
{
    /// <summary>
    /// Scene count used by the main menu; it must be updated by hand when scenes are added.
    /// </summary>
    public static int NumberOfScenes = 29; // used in the main menu just in case scene names are changed
    public static int CurrentSceneID = 0;

	public static bool VolumeWarned = false;
	
	public static bool LaunchCounted = false;
	
	/// <summary>
	/// Per-day build counter; it forms the last part of VersionNumber.
	/// </summary>
	private static int BuildToday = 1; // Any time someone changes a game, increase this number (before a release of course)
	
	/// <summary>
	/// Built from the date on the device when the class loads, not the build date. For example, on
	/// March 5 with BuildToday 1 it reads "3.5.1".
	/// </summary>
	public static string VersionNumber = System.DateTime.Today.Month + "." + System.DateTime.Today.Day + "." + BuildToday;
	 
	/// <summary>
	/// These strings are PlayerPrefs keys. Renaming one drops the stored setting for existing
	/// installs.
	/// </summary>
	public static readonly string SettingsUseAutoPlayString = "AutoPlay";
	
	public static readonly string SettingsUseMyRecString = "MyRec";
	
	public static readonly string SettingsUseMusicSFXString = "GameMusicSFX";
    
	public static readonly string SettingsTimesLaunched = "TimesLaunched";
	
	/// <summary>
	/// Defaults used when a key has never been written: AutoPlay off, MyRec and Sound on (0 means
	/// off).
	/// </summary>
	public static readonly int SettingsDefaultAutoPlayValue = 0; 
	
	public static readonly int SettingsDefaultUseMyRecValue = 1; 
	
	public static readonly int SettingsDefaultUseMusicSFXValue = 1;

}
