// Stand-in for the game engine (UnityEngine): components, behaviours and scripts.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject != null ? gameObject.transform : null; } }

		internal override string GetName() { return gameObject != null ? gameObject.name : base.GetName(); }
		internal override void SetName(string value)
		{
			if (gameObject != null) gameObject.name = value;
			else base.SetName(value);
		}

		public string tag
		{
			get { return gameObject != null ? gameObject.tag : "Untagged"; }
			set { if (gameObject != null) gameObject.tag = value; }
		}

		/// <summary>Called once the component sits on its GameObject (engine-side components may override).</summary>
		internal virtual void OnAttached() { }
		/// <summary>Called when the component is destroyed (engine-side components may override).</summary>
		internal virtual void OnDetached() { }

		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public Component[] GetComponents(Type type) { return gameObject.GetComponents(type); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return gameObject.GetComponentInChildren(t); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type t) { return gameObject.GetComponentsInChildren(t); }
		public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return gameObject.GetComponentsInChildren(t, includeInactive); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type t) { return gameObject.GetComponentInParent(t); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { gameObject.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { gameObject.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { gameObject.SendMessageUpwards(methodName, value, options); }
		public void BroadcastMessage(string methodName) { gameObject.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object parameter) { gameObject.BroadcastMessage(methodName, parameter); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { gameObject.BroadcastMessage(methodName, parameter, options); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		/// <summary>A script gets OnEnable/OnDisable when this changes on an active object.</summary>
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				// Only scripts are refreshed: for other Behaviour types such as Camera the flag is
				// merely stored, unlike Unity, where disabling them stops their engine work.
				if (mb != null) PlayerLoop.Refresh(mb);
			}
		}

		internal void SetEnabledSilently(bool value) { m_Enabled = value; }
	}

	/// <summary>
	/// A script. The player loop (PlayerLoop) calls its Awake, OnEnable, Start, Update, LateUpdate,
	/// OnGUI, OnDisable and OnDestroy by name, private ones too.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_OnEnableCalled;
		internal bool m_Started;

		public static void print(object message) { Debug.Log(message); }

		// ---- Invoke ----

		public void Invoke(string methodName, float time) { PlayerLoop.AddInvoke(this, methodName, time, -1f); }
		public void CancelInvoke() { PlayerLoop.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { PlayerLoop.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return PlayerLoop.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return PlayerLoop.IsInvoking(this, methodName); }

		// ---- coroutines ----

		/// <summary>Runs the routine at once up to its first yield, then from the player loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			return PlayerLoop.StartCoroutine(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			IEnumerator routine = PlayerLoop.CallForEnumerator(this, methodName, value);
			if (routine == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) { PlayerLoop.StopCoroutines(this, methodName, null, null); }
		public void StopCoroutine(IEnumerator routine) { PlayerLoop.StopCoroutines(this, null, routine, null); }
		public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutines(this, null, null, routine); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this, null, null, null); }
	}
}
