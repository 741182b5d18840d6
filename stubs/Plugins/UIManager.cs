// Small working replacement for the EZ GUI plug-in: UIManager, which hit-tests the pointers each frame and sends
// POINTER_INFO events to the control under them; written from the game's callers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIManager : MonoBehaviour
{
	// Every layer but Ignore Raycast, as the engine's raycasts use by default.
	const int RaycastLayers = ~(1 << 2);
	static UIManager current;
	static int checkedFrame = -1;
	readonly Dictionary<int, UIControl> pressed = new Dictionary<int, UIControl>();
	// Per finger: the camera that saw the press, and how far the finger has moved a scroll list since.
	readonly Dictionary<int, Camera> pressCamera = new Dictionary<int, Camera>();
	readonly Dictionary<int, float> scrolled = new Dictionary<int, float>();
	int locks;

	/// <summary>The scene's UIManager; one is made on a new "UIManager" object when the scene has none.</summary>
	public static UIManager instance
	{
		get
		{
			if (checkedFrame != Time.frameCount)
			{
				checkedFrame = Time.frameCount;
				if (current && !FindObjectsOfType(typeof(UIManager)).Contains(current)) current = null;
			}
			if (!current) current = (UIManager)FindObjectOfType(typeof(UIManager));
			if (!current) current = new GameObject("UIManager").AddComponent<UIManager>();
			return current;
		}
	}

	void Awake() { current = this; }
	void OnDestroy() { if (current == this) current = null; }

	public void LockInput() { locks++; }
	public void UnlockInput() { if (locks > 0) locks--; }

	public bool DidAnyPointerHitUI() { return Pointers().Any(p => PointerOnUI(p)); }
	public bool DidPointerHitUI(int fingerId) { return Pointers().Any(p => p.fingerId == fingerId && PointerOnUI(p)); }

	void Update()
	{
		if (current != this) return;
		foreach (var p in Pointers())
		{
			if (locks > 0) { pressed.Remove(p.fingerId); continue; }
			var info = new POINTER_INFO { devicePos = new Vector3(p.position.x, p.position.y, 0) };
			var hit = Pick(p.position, ref info);
			pressed.TryGetValue(p.fingerId, out var down);
			if (down != null && !down) down = null;
			switch (p.phase)
			{
				case TouchPhase.Began:
					pressed[p.fingerId] = hit;
					pressCamera[p.fingerId] = pickedCamera;
					scrolled[p.fingerId] = 0;
					Send(hit, POINTER_INFO.INPUT_EVENT.PRESS, info);
					break;
				case TouchPhase.Moved:
					Send(down, POINTER_INFO.INPUT_EVENT.DRAG, info);
					var list = down != null ? ListOf(down.transform) : null;
					if (list != null && pressCamera.TryGetValue(p.fingerId, out var cam) && list.Drag(cam, p.position - p.deltaPosition, p.position))
						scrolled[p.fingerId] += p.deltaPosition.magnitude;
					break;
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					pressed.Remove(p.fingerId);
					if (down == null) break;
					// A finger that scrolled a list lets go of the item it pressed rather than tapping it.
					bool dragged = scrolled.TryGetValue(p.fingerId, out float moved) && moved > 10f;
					if (hit == down && p.phase == TouchPhase.Ended && !dragged)
					{
						Send(down, POINTER_INFO.INPUT_EVENT.RELEASE, info);
						Send(down, POINTER_INFO.INPUT_EVENT.TAP, info);
					}
					else Send(down, POINTER_INFO.INPUT_EVENT.RELEASE_OFF, info);
					break;
			}
		}
	}

	static void Send(UIControl control, POINTER_INFO.INPUT_EVENT evt, POINTER_INFO info)
	{
		if (control == null || !control) return;
		info.evt = evt;
		control.OnInput(ref info);
	}

	// The touches, or the mouse as finger 0 while its button is down, pressed or released when there are none.
	static List<Touch> Pointers()
	{
		var list = Input.touches.ToList();
		if (list.Count > 0) return list;
		var phase = Input.GetMouseButtonDown(0) ? TouchPhase.Began : Input.GetMouseButtonUp(0) ? TouchPhase.Ended : TouchPhase.Stationary;
		if (phase != TouchPhase.Stationary || Input.GetMouseButton(0))
			list.Add(new Touch { fingerId = 0, phase = phase, position = new Vector2(Input.mousePosition.x, Input.mousePosition.y) });
		return list;
	}

	bool PointerOnUI(Touch p)
	{
		var info = new POINTER_INFO();
		return Pick(p.position, ref info) != null || pressed.TryGetValue(p.fingerId, out var down) && down;
	}

	static UIScrollList ListOf(Transform t)
	{
		for (; t != null; t = t.parent)
		{
			var list = t.GetComponent<UIScrollList>();
			if (list != null) return list;
		}
		return null;
	}

	static Camera pickedCamera;

	// The control whose collider is the nearest hit of a ray from the first enabled camera (highest depth first) that hits one.
	static UIControl Pick(Vector2 screenPos, ref POINTER_INFO info)
	{
		var cameras = FindObjectsOfType(typeof(Camera)).Cast<Camera>().Where(c => c.isActiveAndEnabled).OrderByDescending(c => c.depth);
		foreach (var cam in cameras)
		{
			var ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0));
			if (!Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity, RaycastLayers) || hit.collider == null) continue;
			var control = hit.collider.GetComponent<UIControl>();
			if (control == null || !control.TakesInput) continue;
			info.ray = ray;
			info.hitInfo = hit;
			pickedCamera = cam;
			return control;
		}
		return null;
	}
}
