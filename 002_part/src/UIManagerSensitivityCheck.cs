using UnityEngine;

public class UIManagerSensitivityCheck : MonoBehaviour 
{
	/// <summary>
	/// Values are only stored; Start does nothing with them.
	/// </summary>
	public float iPad3Sensitivity = 256;
	public float iPad12Sensitivity = 128;
	// Use this for initialization
	void Start () 
	{		
	}
}
