// Small working replacement for the EZ GUI plug-in: its controls, pointer events and interfaces, written from the game's callers.
using System.Collections.Generic;
using UnityEngine;

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	string name { get; }
}
public interface IEZDragDrop : IUIObject
{
	object Data { get; set; }
}
public interface IUIListObject : IEZDragDrop
{
	string Text { get; set; }
	void AddInputDelegate(EZInputDelegate del);
}
public interface IKeyFocusable { }

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, MOVE, DRAG, RELEASE_OFF }

	public INPUT_EVENT evt;
	public Vector3 devicePos;
	public Ray ray;
	public RaycastHit hitInfo;
	public IUIObject targetObj;
}

/// <summary>What every EZ GUI control shares: named states, text, hiding, input delegates and the scene-wired method.</summary>
public class UIControl : MonoBehaviour, IUIObject
{
	public MonoBehaviour scriptWithMethodToInvoke;
	public string methodToInvoke = "";
	public float delay;
	public POINTER_INFO.INPUT_EVENT whenToInvoke = POINTER_INFO.INPUT_EVENT.TAP;
	public bool controlIsEnabled = true;
	public string[] stateNames = { "Normal" };
	int state;
	bool hidden;
	string text = "";
	EZInputDelegate inputDelegate;

	public int StateNum { get { return state; } }
	public string StateName { get { return state < stateNames.Length ? stateNames[state] : ""; } }
	public int GetStateIndex(string stateName) { return System.Array.IndexOf(stateNames, stateName); }
	public void SetState(int index) { if (index >= 0 && index < stateNames.Length) state = index; }

	// The text shows in the control's SpriteText child, when it has one.
	public string Text
	{
		get { return text; }
		set { text = value ?? ""; var obj = TextObj; if (obj != null) obj.Text = text; }
	}
	public SpriteText TextObj
	{
		get { var found = GetComponentsInChildren<SpriteText>(true); return found.Length > 0 ? found[0] : null; }
	}

	public void Hide(bool hide) { hidden = hide; }
	public bool IsHidden() { return hidden; }

	public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }
	public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }
	public void InvokeScript()
	{
		if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke)) scriptWithMethodToInvoke.Invoke(methodToInvoke, delay);
	}

	/// <summary>Whether UIManager delivers pointer events to this control.</summary>
	internal bool TakesInput { get { return controlIsEnabled && !hidden && isActiveAndEnabled; } }
	// Order on an event: the control's own response, the input delegates, then on whenToInvoke the control's action and the wired method.
	internal void OnInput(ref POINTER_INFO ptr)
	{
		if (!TakesInput) return;
		ptr.targetObj = this;
		Respond(ptr.evt);
		if (inputDelegate != null) inputDelegate(ref ptr);
		if (ptr.evt != whenToInvoke) return;
		Invoked();
		InvokeScript();
	}
	protected virtual void Respond(POINTER_INFO.INPUT_EVENT evt) { }
	protected virtual void Invoked() { }
}

public class UIButton : UIControl
{
	Color color = Color.white;

	public UIButton() { stateNames = new[] { "Normal", "Over", "Active", "Disabled" }; }

	public Color Color { get { return color; } }
	public void SetColor(Color c) { color = c; }

	// Pressed shows the Active state until the finger lifts.
	protected override void Respond(POINTER_INFO.INPUT_EVENT evt)
	{
		if (evt == POINTER_INFO.INPUT_EVENT.PRESS) SetState(2);
		else if (evt == POINTER_INFO.INPUT_EVENT.RELEASE || evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF) SetState(0);
	}
}

public class UIStateToggleBtn : UIControl
{
	public UIStateToggleBtn() { stateNames = new[] { "Off", "On" }; }

	public void SetToggleState(string stateName) { SetState(GetStateIndex(stateName)); }
	protected override void Invoked() { SetState((StateNum + 1) % stateNames.Length); }
}

public class UIListItem : UIButton, IUIListObject
{
	object data;

	public object Data { get { return data; } set { data = value; } }
	public string text { get { return Text; } set { Text = value; } }
}

public class UITextField : UIControl, IKeyFocusable { }

/// <summary>A panel that is showing or hidden; a tap on it (or its wired Toggle) switches it. Its children show only while it shows.</summary>
public class UIBistateInteractivePanel : UIControl
{
	public bool IsShowing;
	bool? shown;

	// At the end of the frame, so the scene's scripts find the children on the first frame before a hidden panel puts them away.
	void LateUpdate()
	{
		if (shown == IsShowing) return;
		shown = IsShowing;
		foreach (Transform child in transform) child.gameObject.SetActive(IsShowing);
	}
	public void Hide() { IsShowing = false; }
	public void Toggle() { IsShowing = !IsShowing; }
	protected override void Invoked() { Toggle(); }
}

public class SpriteText : MonoBehaviour
{
	public float characterSize = 1f;
	public Vector3 TargetPos, StartPos, BumpVector;
	public float flutterRotation, flutterScale = 1f;
	string text = "";
	Color color = Color.white;

	public string Text { get { return text; } set { text = value ?? ""; } }
	public Color Color { get { return color; } set { color = value; } }
	public void SetColor(Color c) { color = c; }
	public void SetCharacterSize(float size) { characterSize = size; }
	// With no font, every character is a cell half as wide as the character size.
	public float GetWidth(string s) { return s == null ? 0f : s.Length * characterSize * 0.5f; }
}

/// <summary>A list of items laid out one after another from the list's origin, scrolled by a position from 0 to 1.</summary>
public class UIScrollList : MonoBehaviour
{
	public bool horizontal;
	public float itemSpacing = 1f;
	public float viewLength;
	public GameObject[] sceneItems = new GameObject[0];
	readonly List<IUIListObject> items = new List<IUIListObject>();
	float position, scrollFrom, scrollTo, scrollTime, scrollElapsed;
	bool scrolling;

	public int Count { get { return items.Count; } }
	public float ScrollPosition { get { return position; } }

	void Start()
	{
		foreach (var go in sceneItems)
		{
			var item = go != null ? go.GetComponent(typeof(IUIListObject)) as IUIListObject : null;
			if (item != null) AddItem(item);
		}
	}
	void Update()
	{
		if (!scrolling) return;
		scrollElapsed += Time.deltaTime;
		scrolling = scrollElapsed < scrollTime;
		SetPosition(scrolling ? Mathf.Lerp(scrollFrom, scrollTo, scrollElapsed / scrollTime) : scrollTo);
	}

	public IUIListObject GetItem(int index) { return index >= 0 && index < items.Count ? items[index] : null; }
	public void AddItem(IUIListObject item)
	{
		if (item == null || items.Contains(item)) return;
		items.Add(item);
		if (item.transform.parent != transform) item.transform.parent = transform;
		RepositionItems();
	}
	public IUIListObject CreateItem(GameObject prefab)
	{
		var go = (GameObject)Instantiate(prefab);
		var item = go.GetComponent(typeof(IUIListObject)) as IUIListObject;
		if (item == null)
		{
			Debug.LogError("Prefab " + prefab.name + " has no list item control");
			Destroy(go);
			return null;
		}
		// A created item goes into the list at the list's origin line, where the list then lays it out.
		go.transform.SetParent(transform, false);
		AddItem(item);
		return item;
	}
	public void RepositionItems()
	{
		float shift = position * Extent;
		for (int i = 0; i < items.Count; i++)
		{
			var t = items[i].transform;
			var p = t.localPosition;
			if (horizontal) p.x = i * itemSpacing - shift;
			else p.y = shift - i * itemSpacing;
			t.localPosition = p;
		}
	}

	public void ScrollListTo(float pos) { scrolling = false; SetPosition(pos); }
	/// <summary>A finger dragged from one screen point to another, seen by cam: the list follows it. False when it cannot scroll.</summary>
	internal bool Drag(Camera cam, Vector2 from, Vector2 to)
	{
		if (Extent <= 0) return false;
		float depth = cam.WorldToScreenPoint(transform.position).z;
		Vector3 a = transform.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(from.x, from.y, depth)));
		Vector3 b = transform.InverseTransformPoint(cam.ScreenToWorldPoint(new Vector3(to.x, to.y, depth)));
		ScrollListTo(position + (horizontal ? a.x - b.x : b.y - a.y) / Extent);
		return true;
	}
	public void ScrollToItem(IUIListObject item, float time) { ScrollToItem(items.IndexOf(item), time); }
	public void ScrollToItem(int index, float time)
	{
		if (index < 0 || items.Count == 0) return;
		index = Mathf.Min(index, items.Count - 1);
		float target = Extent > 0 ? Mathf.Clamp01(index * itemSpacing / Extent) : 0f;
		if (time <= 0) { ScrollListTo(target); return; }
		scrollFrom = position; scrollTo = target; scrollTime = time; scrollElapsed = 0; scrolling = true;
	}

	float Extent { get { return Mathf.Max(0f, (items.Count - 1) * itemSpacing - viewLength); } }
	void SetPosition(float pos)
	{
		position = Mathf.Clamp01(pos);
		RepositionItems();
	}
}
