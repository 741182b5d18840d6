// Stand-in for the Unity engine (UnityEngine.UI, UnityEngine.Events): the uGUI Text, Button and RectTransform and UnityEvent, written from the game's callers.
// A uGUI element sits on a screen-space overlay canvas: its transform position is its centre in screen pixels, its RectTransform gives its size.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine
{
	public class RectTransform : Component
	{
		public Vector2 sizeDelta;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void Invoke()
		{
			foreach (var call in listeners.ToArray())
			{
				try { call(); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		public string text = "";
	}

	public class Button : MonoBehaviour
	{
		public class ButtonClickedEvent : UnityEvent { }

		bool pressed;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		public bool interactable = true;

		// A press and release of the pointer inside the button clicks it, as the event system does.
		void Update()
		{
			if (Input.GetMouseButtonDown(0)) pressed = Hit();
			if (Input.GetMouseButtonUp(0))
			{
				bool click = pressed && Hit();
				pressed = false;
				if (click) onClick.Invoke();
			}
		}
		bool Hit()
		{
			var rt = GetComponent<RectTransform>();
			if (!interactable || rt == null) return false;
			Vector3 c = transform.position, s = transform.lossyScale, m = Input.mousePosition;
			return Mathf.Abs(m.x - c.x) <= rt.sizeDelta.x * Mathf.Abs(s.x) / 2f && Mathf.Abs(m.y - c.y) <= rt.sizeDelta.y * Mathf.Abs(s.y) / 2f;
		}
	}
}
