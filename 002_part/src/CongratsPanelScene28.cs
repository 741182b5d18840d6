/*
 * Handles a congratulations panel whose buttons respond only between PrepareForTransitionIn and
 * PrepareForTransitionOut. CloseButton disables clicks before starting the scene's transition out,
 * so a second tap can't start it again. PlayAgain switches to the scene with id 0.
 */
using UnityEngine;

public class CongratsPanelScene28 : MonoBehaviour
	{
		bool ableToBeClicked;
		
		public void PrepareForTransitionIn()
		{
			gameObject.SetActiveRecursively(true);
			ableToBeClicked = true;
		}

		public void PrepareForTransitionOut()
		{
			ableToBeClicked = false;
		}
		
		public void CloseButton() {
			if (ableToBeClicked)
			{	
				PrepareForTransitionOut();
				CongratsScene28.instance.StartTransitionOut();
			}	
		}

		public void PlayAgain()
		{
			
			if(ableToBeClicked)
			{
				StoryPlayer.instance.SwitchDirectlyToSceneById(0);
			}
		}
}
