/*
 * Works out which store build is running from a path and returns that store's keys and secrets.
 * GetBuildType with no argument searches Application.persistentDataPath for each store's bundle
 * ID. GetDMOKey, GetDMOSecret and GetKochavaKey each switch on that result, so every call repeats
 * the path check.
 */
using UnityEngine;

public class BuildData
{
	// iOS
	public const string iosBundleID = "CyteraDigitalBooks.FindingNemoStorybookDeluxe";
	public const string iosDMOKey = "IOS_DMO_KEY_PLACEHOLDER";
	public const string iosDMOSecret = "IOS_DMO_SECRET_PLACEHOLDER";
	public const string iosKochavaKey = "IOS_KOCHAVA_KEY_PLACEHOLDER";
	
	// Google
	public const string googleBundleID = "disneydigitalbooks.findingnemostorybookdeluxe_goo";
	public const string googleDMOKey = "GOOGLE_DMO_KEY_PLACEHOLDER";
	public const string googleDMOSecret = "GOOGLE_DMO_SECRET_PLACEHOLDER";
	public const string googleKochavaKey = "GOOGLE_KOCHAVA_KEY_PLACEHOLDER";
	
	// Amazon
	public const string amazonBundleID = "disneydigitalbooks.findingnemostorybookdeluxe_ama";
	public const string amazonDMOKey = "AMAZON_DMO_KEY_PLACEHOLDER";
	public const string amazonDMOSecret = "AMAZON_DMO_SECRET_PLACEHOLDER";
	
	// Amazon FTU
    public const string amazonFTUBundleID = "disneydigitalbooks.findingnemostorybookdeluxe_amaFTU";
    public const string amazonFTUDMOKey = "AMAZON_FTU_DMO_KEY_PLACEHOLDER";
    public const string amazonFTUDMOSecret = "AMAZON_FTU_DMO_SECRET_PLACEHOLDER";
	
	public enum BuildType
	{
		IOS,
		Google,
		Amazon,
		AmazonFTU
	}
	
	public static BuildType GetBuildType() 
	{
		return GetBuildType (Application.persistentDataPath);
	}
	
	/// <summary>
	/// Order matters: amazonBundleID is a prefix of amazonFTUBundleID, so a path ending in
	/// "_amaFTU" also contains "_ama". Checking FTU first keeps such a path from being reported as
	/// Amazon.
	/// </summary>
	public static BuildType GetBuildType(string pathName) 
	{
		
		if (pathName.Contains(googleBundleID)) {
			return BuildType.Google;
		} else if (pathName.Contains (amazonFTUBundleID)) {
			return BuildType.AmazonFTU;
		} else if (pathName.Contains (amazonBundleID)) {
			return BuildType.Amazon;
		} else {
			// Any path that matches none of the three IDs falls back to iOS.
			return BuildType.IOS;
		}
	}
	
	public static string GetDMOKey()
	{
		switch(GetBuildType())
		{
			case BuildType.Amazon:
				return amazonDMOKey;
			case BuildType.AmazonFTU:
				                return amazonFTUDMOKey;
			case BuildType.Google:
				return googleDMOKey;
			case BuildType.IOS:
				return iosDMOKey;
				
			// Reached only by a BuildType value outside the four named ones.
			default:
				return string.Empty;
		}
	}
	
	public static string GetDMOSecret()
	{
        switch (GetBuildType()) {
            case BuildType.Amazon:
                return amazonDMOSecret;
            case BuildType.AmazonFTU:
                return amazonFTUDMOSecret;
            case BuildType.Google:
                return googleDMOSecret;
            case BuildType.IOS:
                return iosDMOSecret;
				
			default:
				return string.Empty;
		}
	}
	
	public static string GetKochavaKey()
	{
		switch(GetBuildType())
		{
			// Both Amazon builds have no key here and get an empty string.
			case BuildType.Amazon:
				return string.Empty;
			
			case BuildType.AmazonFTU:
				return string.Empty;
			
			case BuildType.Google:
				return googleKochavaKey;
			
			case BuildType.IOS:
				return iosKochavaKey;
			
			default:
				return string.Empty;
		}
	}
}
