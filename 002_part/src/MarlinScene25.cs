using UnityEngine;

public class MarlinScene25 : MonoBehaviour 
{
	public ShurikenBubbleEmitter BubbleSystem;
	
	/// <summary>
	/// Does nothing when no bubble system is assigned.
	/// </summary>
	public void EmitBubbles()
	{
		if(BubbleSystem)
		{
			BubbleSystem.StartBubbles();
		}
	}

	public void StopBubbles()
	{
		if(BubbleSystem)
		{
			BubbleSystem.StopBubbles();
		}
	}

	// Use this for initialization
	void Start () 
	{
		EmitBubbles();
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
