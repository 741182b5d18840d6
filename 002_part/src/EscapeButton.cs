using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The back key goes only to the most recently enabled button, so the shared static list works as a
/// stack.
/// </summary>
public class EscapeButton : MonoBehaviour {
	static public bool suppressed = false;
	static public List<EscapeButton> escapeButtons = null;
	
	void OnEnable() {
		if(escapeButtons == null) escapeButtons = new List<EscapeButton>();
		escapeButtons.Add(this);
	}
	
	void OnDisable() {
		escapeButtons.Remove(this);
	}

	/// <summary>
	/// Update runs before LateUpdate, so resetting the flag here means one press triggers at most
	/// one button.
	/// </summary>
	void Update () {
		// allow one escape button to be pushed per frame
		suppressed = false;
	}
	
	void LateUpdate() {
		if(Input.GetKeyDown(KeyCode.Escape)) {
			if(!suppressed) { // only respond if an escape button hasn't been triggered this frame
				if(LastEscapeButton()) {
					// suppress other escape buttons that get LateUpdate this frame
					suppressed = true;
					// Removing itself first means the next press goes to the button below it, even
					// if this one stays enabled.
					escapeButtons.Remove(this);
						
					// trigger most-recently-added escape button, if it hasn't been disabled
					if(GetComponent<UnityEngine.UI.Button>() != null) {
						GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
					} else if(GetComponent<UIButton>() != null) {
						GetComponent<UIButton>().InvokeScript();
					}
				}
			}
		}
	}
	
	private bool LastEscapeButton() {
		return escapeButtons.IndexOf(this) == escapeButtons.Count-1;
	}
}
