/*
 * Bobs the object in local y between its starting height plus and minus bobClamp, at bobSpeed
 * units per second, turning at each limit; Start randomizes the speed, the height and the
 * direction.
 */
using UnityEngine;

public class WaterBob : MonoBehaviour {

	public float bobSpeed = 0.15f;
	public float bobClamp = 0.075f;
	
	private Vector3 basePosition;
	private int bobDirection;
	private bool isRunning;
	void Start () {
		StartBobbing();
	}
	
	void StartBobbing()
	{
		// Speed gains up to a third of itself, so the default 0.15 ends up between 0.15 and 0.2.
		bobSpeed += Random.Range(0, bobSpeed/3.0f);
		
		basePosition = transform.localPosition;
		var p = basePosition;
		p.y += Random.Range(-bobClamp, bobClamp);
		transform.localPosition = p;
		
		bobDirection = 1;
		// The integer Random.Range excludes 100, so 50 of its 100 values start the bob downward.
		if(Random.Range(0,100) < 50)
		{
			bobDirection = -1;
		}
		
		isRunning = true;
		
		//DISABLE WHEN IN EDITOR MODE
		if(Scene.isEditMode)
		{
			//hard disable
			isRunning = false;
		}
	}
	
	void StopBobbing()
	{
		isRunning = false;
	}
	
	// Update is called once per frame
	void Update () {
		if(!isRunning)return;
		
		var pos = transform.localPosition;
		
		if(bobDirection == 1)
		{
			pos.y += bobSpeed*Time.deltaTime;
			if(pos.y >= basePosition.y+bobClamp)
			{
				pos.y = basePosition.y+bobClamp;
				
				bobDirection = -1;
			}
			
		}
		else
		{
			pos.y -= bobSpeed*Time.deltaTime;
			
			if(pos.y <= basePosition.y-bobClamp)
			{
				pos.y = basePosition.y-bobClamp;
				
				bobDirection = 1;
			}
			
		}
		
		transform.localPosition = pos;
	}
}
