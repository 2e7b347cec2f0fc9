// Stand-in for the Unity engine (UnityEngine.Component, Behaviour, MonoBehaviour): the life-cycle messages
// (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy...) are found by reflection, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } internal set { go = value; } }

		public Transform transform { get { return go.transform; } }

		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }

		public string tag { get { return go.tag; } set { go.tag = value; } }

		public Renderer renderer { get { return go.renderer; } }

		public Collider collider { get { return go.collider; } }

		public Animation animation { get { return go.animation; } }

		/// <summary>
		/// Only the strings are compared here; Unity logs an error when the tag is not defined in
		/// its tag list.
		/// </summary>
		public bool CompareTag(string t) { return go.tag == t; }

		public Component GetComponent(Type type) { return go.GetComponent(type); }

		public T GetComponent<T>() { return go.GetComponent<T>(); }

		public Component GetComponent(string type) { return go.GetComponent(type); }

		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }

		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }

		public Component[] GetComponents(Type type) { return go.GetComponents(type); }

		public T[] GetComponents<T>() { return go.GetComponents<T>(); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }

		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }

		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }

		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }

		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }

		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (awoken && go.activeInHierarchy) Engine.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public static void print(object message) { Debug.Log(message); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Engine.FindMethod(GetType(), methodName);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value }));
		}

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, c => c.Holds(routine)); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(this, c => c == routine); }

		/// <summary>
		/// Only InvokeRepeating sets Coroutine.method (to "Invoke:" plus the name), and
		/// StartCoroutine(string) records no name, so a plain method name matches none of the
		/// coroutines here; Unity stops the ones that StartCoroutine began with that name.
		/// </summary>
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, c => c.method == methodName); }

		public void StopAllCoroutines() { Engine.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.StartCoroutine(this, Engine.Invoker(this, methodName, time, repeatRate)).method = "Invoke:" + methodName;
		}

		public void CancelInvoke() { Engine.StopCoroutines(this, c => c.method != null && c.method.StartsWith("Invoke:")); }

		public void CancelInvoke(string methodName) { Engine.StopCoroutines(this, c => c.method == "Invoke:" + methodName); }

		public bool IsInvoking(string methodName) { return Engine.HasCoroutine(this, "Invoke:" + methodName); }
	}
}
