using UnityEngine;

public class ControlAnotherPosition : MonoBehaviour {
	public string otherObject;
	GameObject theObject;
	bool attached = false;
	Vector3 curPos;
	Vector3 attachedPos;
	
	// Use this for initialization
	void Start () {
		theObject = GameObject.Find( otherObject );
	}
	
	// a little messy, this starts where it currently is
	void AttachNow(){
		if ( theObject == null ) return;
		
		attached = true;
		curPos = transform.localPosition;
		attachedPos = theObject.transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		if ( !attached ) return;
		
		// Applies this object's local movement since attaching to the other object's attached
		// position; both use localPosition, so they match only when their parents share a space.
		Vector3 diff = transform.localPosition - curPos;
		Vector3 newPos = attachedPos + diff;
		theObject.transform.localPosition = newPos;
	}
}
