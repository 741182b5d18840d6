using UnityEngine;

/// <summary>
/// Wires the scene list items so a tap jumps to that scene.
/// </summary>
public class SceneIconManager : MonoBehaviour {
	private StoryPlayer storyPlayer;

	private UIScrollList scrollList;
	
	// Use this for initialization
	void Start () {
		storyPlayer = GameObject.Find("StoryPlayer").GetComponent<StoryPlayer>();
		this.scrollList = GameObject.Find ("SceneList").GetComponent<UIScrollList>();
		SetupListDelegate();	
	}
	
	public void ToggleList() {
		foreach (UIListItem listItem in scrollList.GetComponentsInChildren<UIListItem>()) {
			listItem.Hide(!listItem.IsHidden());
		}
	}
	
	// To call when the user clicks on the listitem
	private void SetupListDelegate() {
		foreach (UIListItem listItem in scrollList.GetComponentsInChildren<UIListItem>()) {
			listItem.AddInputDelegate(SwitchScene);
			// Data is used to store the associated list item object with the UIListItem
			listItem.Data = int.Parse(listItem.name.Substring("Scene".Length));
		}
	}
	
	private void SwitchScene(ref POINTER_INFO pointer) {
		// Only taps switch scenes, so drags that scroll the list are ignored.
		if (pointer.evt == POINTER_INFO.INPUT_EVENT.TAP) {
			storyPlayer.SwitchDirectlyToSceneById((int) ((IEZDragDrop) pointer.targetObj).Data);
		}
	}
}
