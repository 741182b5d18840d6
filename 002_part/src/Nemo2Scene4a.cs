/*
 * Picks a sad state by facing: negative x scale selects "SadRight", otherwise "SadLeft".
 */
using UnityEngine;

public class Nemo2Scene4a : MonoBehaviour 
{
	void GoToSad()
	{
		StateAnimationManager s = gameObject.GetComponent<StateAnimationManager>();
		if(transform.localScale.x < 0)
		{
			s.ChangeState("SadRight");
		}
		else
		{
			s.ChangeState("SadLeft");
		}
	}
}
