/*
 * On Awake, sets this object's UI Text to the string matching the current build type. Any other
 * build type leaves the text unchanged.
 */
using UnityEngine;

public class TextOnBuildType : MonoBehaviour
{
	
	public string		ios;
	public string		googlePlay;	
	public string		amazonFTU;
	public string		amazon;
	
	void Awake()
	{
		if(BuildData.GetBuildType()==BuildData.BuildType.Amazon)
			GetComponent<UnityEngine.UI.Text>().text = amazon;
		else
			if(BuildData.GetBuildType()==BuildData.BuildType.AmazonFTU)
			GetComponent<UnityEngine.UI.Text>().text = amazonFTU;
		else
			if(BuildData.GetBuildType()==BuildData.BuildType.Google)
			GetComponent<UnityEngine.UI.Text>().text = googlePlay;
		else
			if(BuildData.GetBuildType()==BuildData.BuildType.IOS)
			GetComponent<UnityEngine.UI.Text>().text = ios;
	}

}
