// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		/// <summary>
		/// Any string is compared as it stands; Unity checks that the tag is defined and reports an
		/// error when it is not.
		/// </summary>
		public bool CompareTag(string t) { return owner.tag == t; }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string type) { return owner.GetComponent(type); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return owner.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }
		public void SendMessage(string methodName, SendMessageOptions options) { owner.SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.BroadcastMessage(methodName, parameter, options); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { owner.BroadcastMessage(methodName, null, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledFlag = true, awoken, notifiedEnabled;
		internal virtual void EngineEnabled(bool on) { }
		public bool enabled
		{
			get { return enabledFlag; }
			set { if (enabledFlag == value) return; enabledFlag = value; EngineDriver.RefreshComponent(this); }
		}
		public bool isActiveAndEnabled { get { return enabledFlag && owner != null && owner.activeInHierarchy && !destroyed; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineDriver.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			var m = EngineDriver.FindMethod(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var routine = (IEnumerator)m.Invoke(this, value == null ? new object[0] : new[] { value });
			return EngineDriver.StartCoroutine(this, routine, methodName);
		}
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public void StopCoroutine(string methodName) { EngineDriver.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(IEnumerator routine) { EngineDriver.StopCoroutines(this, c => c.root == routine); }
		public void StopCoroutine(Coroutine routine) { EngineDriver.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { EngineDriver.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineDriver.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineDriver.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineDriver.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineDriver.CancelInvoke(this, methodName); }
		public bool IsInvoking(string methodName) { return EngineDriver.IsInvoking(this, methodName); }
		public bool IsInvoking() { return EngineDriver.IsInvoking(this, null); }
	}
}
