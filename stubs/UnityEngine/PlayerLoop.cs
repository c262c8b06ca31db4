// Stand-in for the game engine (UnityEngine): the player loop the host drives (scripts' messages, coroutines, Invoke, Destroy, scene loads, quit).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The engine player's main loop. The host calls Frame() once per frame (or RunUntilQuit), fills
	/// SceneBuilder to build each scene the game loads by name, and sets FrameDelta.
	/// One frame: pending scene loads, Start of new scripts, mouse messages, FixedUpdate steps (each
	/// followed by the physics step), Update, Invoke timers,
	/// coroutines, LateUpdate, OnGUI, end-of-frame coroutines, deferred Destroy, input reset, quit.
	/// Messages are found by name through reflection, private ones too, as the engine does.
	/// </summary>
	public static class PlayerLoop
	{
		/// <summary>Seconds of game time per frame (before Time.timeScale); default 1/30 s.</summary>
		public static float FrameDelta = 1f / 30f;

		/// <summary>When set, RunUntilQuit sleeps so that frames follow real time.</summary>
		public static bool PaceToRealTime;

		/// <summary>Builds the named scene (name, additive): the host creates its GameObjects here.</summary>
		public static Action<string, bool> SceneBuilder;

		/// <summary>The build's scene list: level index = position. Empty: any name loads.</summary>
		public static readonly List<string> LevelNames = new List<string>();

		/// <summary>True once Application.Quit went through (not cancelled).</summary>
		public static bool QuitRequested { get; private set; }

		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> s_Deferred = new List<MonoBehaviour>();
		static int s_DeferDepth;
		static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		static readonly List<PendingLoad> s_PendingLoads = new List<PendingLoad>();
		static bool s_QuitPending;
		static bool s_QuitCancelled;
		static bool s_InFrame;
		static readonly Stopwatch s_Clock = Stopwatch.StartNew();

		class InvokeEntry
		{
			public MonoBehaviour owner;
			public string method;
			public float time;
			public float repeat;
		}

		class PendingLoad
		{
			public string name;
			public bool additive;
			public AsyncOperation op;
		}

		// ---- the host's calls ----

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			if (s_InFrame) throw new InvalidOperationException("PlayerLoop.Frame is already running");
			s_InFrame = true;
			try
			{
				Time.BeginFrame(FrameDelta);
				Input.BeginFrame();
				ProcessPendingLoads();
				RunStarts();
				Physics.SendMouseEvents();
				while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					CallOnAll("FixedUpdate", true);
					Physics.Step(Time.fixedDeltaTime);
				}
				CallOnAll("Update", true);
				RunInvokes();
				ResumeCoroutines(false);
				CallOnAll("LateUpdate", true);
				CallOnAll("OnGUI", true);
				ResumeCoroutines(true);
				ProcessDestroys(false);
				if (s_QuitPending) ProcessQuit();
			}
			finally
			{
				s_InFrame = false;
			}
		}

		/// <summary>Runs frames until Application.Quit goes through (or maxFrames have run); returns the frames run.</summary>
		public static int RunUntilQuit(int maxFrames = int.MaxValue)
		{
			int frames = 0;
			long start = s_Clock.ElapsedTicks;
			while (!QuitRequested && frames < maxFrames)
			{
				Frame();
				frames++;
				if (PaceToRealTime)
				{
					double due = frames * (double)FrameDelta;
					double now = (s_Clock.ElapsedTicks - start) / (double)Stopwatch.Frequency;
					if (due > now) System.Threading.Thread.Sleep((int)((due - now) * 1000.0));
				}
			}
			return frames;
		}

		/// <summary>Destroys every object (with OnDisable/OnDestroy) and resets time, input and the scene; for tests and restarts.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			}
			s_Objects.Clear();
			s_Behaviours.Clear();
			s_Deferred.Clear();
			s_DeferDepth = 0;
			s_Coroutines.Clear();
			s_Invokes.Clear();
			s_PendingDestroy.Clear();
			s_PendingLoads.Clear();
			s_QuitPending = false;
			s_QuitCancelled = false;
			QuitRequested = false;
			Time.Reset();
			FrameDelta = 1f / 30f;
			Input.Reset();
			Physics.Reset();
			Application.ResetLevel();
		}

		// ---- registry ----

		internal static void Register(GameObject go) { s_Objects.Add(go); }

		internal static List<GameObject> AllGameObjects()
		{
			List<GameObject> list = new List<GameObject>(s_Objects.Count);
			foreach (GameObject go in s_Objects) if (!go.m_Destroyed) list.Add(go);
			return list;
		}

		internal static void ComponentAdded(Component c)
		{
			c.OnAttached();
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			s_Behaviours.Add(mb);
			if (s_DeferDepth > 0) s_Deferred.Add(mb);
			else Refresh(mb);
		}

		/// <summary>Holds back Awake/OnEnable of scripts added until the matching EndDeferAwake (whole prefabs and scenes wake together).</summary>
		internal static void BeginDeferAwake() { s_DeferDepth++; }

		internal static void EndDeferAwake()
		{
			if (--s_DeferDepth > 0) return;
			s_DeferDepth = 0;
			MonoBehaviour[] list = s_Deferred.ToArray();
			s_Deferred.Clear();
			foreach (MonoBehaviour mb in list) Refresh(mb);
		}

		/// <summary>Brings a script's Awake/OnEnable/OnDisable state in line with its object's activity and enabled flag.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.m_Destroyed || mb.gameObject == null) return;
			if (s_DeferDepth > 0 && !mb.m_Awoken)
			{
				if (!s_Deferred.Contains(mb)) s_Deferred.Add(mb);
				return;
			}
			bool active = mb.gameObject.activeInHierarchy;
			if (active && !mb.m_Awoken)
			{
				mb.m_Awoken = true;
				Call(mb, "Awake", null);
				if (mb.m_Destroyed) return;
			}
			bool shouldBeEnabled = active && mb.enabled;
			if (shouldBeEnabled && !mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = true;
				Call(mb, "OnEnable", null);
			}
			else if (!shouldBeEnabled && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable", null);
				if (!active) StopCoroutines(mb, null, null, null);
			}
		}

		/// <summary>After an activity or parent change: refreshes every script below the object.</summary>
		internal static void RefreshHierarchy(GameObject go)
		{
			foreach (Component c in go.ComponentList.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null) Refresh(mb);
			}
			foreach (Transform child in go.transform.ChildList.ToArray()) RefreshHierarchy(child.gameObject);
		}

		// ---- messages ----

		static readonly Dictionary<Type, Dictionary<string, MethodInfo>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		/// <summary>
		/// The script's method of this name with at most one parameter, in its class or a base
		/// class, any access; with an argument to pass, the one-parameter form comes first.
		/// </summary>
		internal static MethodInfo FindMethod(Type type, string name, bool withArg)
		{
			lock (s_Methods)
			{
				Dictionary<string, MethodInfo> byName;
				if (!s_Methods.TryGetValue(type, out byName))
				{
					byName = new Dictionary<string, MethodInfo>();
					s_Methods[type] = byName;
				}
				string key = withArg ? name + "(arg)" : name;
				MethodInfo found;
				if (byName.TryGetValue(key, out found)) return found;
				int preferred = withArg ? 1 : 0;
				for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsGenericMethodDefinition) continue;
						int n = m.GetParameters().Length;
						if (n > 1) continue;
						if (found == null || (n == preferred && found.GetParameters().Length != preferred)) found = m;
					}
					if (found != null) break;
				}
				byName[key] = found;
				return found;
			}
		}

		/// <summary>Calls the script's method by name (if it has one); exceptions are logged. True when the method exists.</summary>
		internal static bool Call(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
			if (m == null) return false;
			Invoke(mb, m, arg);
			return true;
		}

		static object Invoke(MonoBehaviour mb, MethodInfo m, object arg)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				object a = arg;
				Type pt = ps[0].ParameterType;
				if (a == null && pt.IsValueType) a = Activator.CreateInstance(pt);
				else if (a != null && !pt.IsInstanceOfType(a) && a is IConvertible && typeof(IConvertible).IsAssignableFrom(pt))
				{
					try { a = Convert.ChangeType(a, pt); } catch (Exception) { }
				}
				args = new object[] { a };
			}
			try
			{
				object result = m.Invoke(mb, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && !mb.m_Destroyed && mb.gameObject != null && mb.gameObject.activeInHierarchy)
				{
					StartCoroutine(mb, routine, m.Name);
				}
				return result;
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		/// <summary>SendMessage to every script on one active object; true when one had the method.</summary>
		internal static bool SendToObject(GameObject go, string name, object arg)
		{
			if (go == null || go.m_Destroyed || !go.activeInHierarchy) return false;
			bool received = false;
			foreach (Component c in go.ComponentList.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed) continue;
				if (Call(mb, name, arg)) received = true;
			}
			return received;
		}

		internal static IEnumerator CallForEnumerator(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) return null;
			object[] args = m.GetParameters().Length == 1 ? new object[] { arg } : null;
			try
			{
				return (IEnumerator)m.Invoke(mb, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		static void CallOnAll(string name, bool needsStart)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_OnEnableCalled || (needsStart && !mb.m_Started)) continue;
				Call(mb, name, null);
			}
		}

		/// <summary>Sends a message to every live script (OnLevelWasLoaded, OnApplicationQuit, OnApplicationFocus ...).</summary>
		public static void SendToAll(string name, object arg)
		{
			foreach (MonoBehaviour mb in s_Behaviours.ToArray())
			{
				if (mb.m_Destroyed || !mb.m_Awoken) continue;
				Call(mb, name, arg);
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 16; pass++)
			{
				bool any = false;
				foreach (MonoBehaviour mb in s_Behaviours.ToArray())
				{
					if (mb.m_Destroyed || mb.m_Started || !mb.m_OnEnableCalled) continue;
					mb.m_Started = true;
					any = true;
					Call(mb, "Start", null);
				}
				if (!any) break;
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_Invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.time + time, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			s_Invokes.RemoveAll(e => ReferenceEquals(e.owner, mb) && (method == null || e.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			return s_Invokes.Exists(e => ReferenceEquals(e.owner, mb) && (method == null || e.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (!s_Invokes.Contains(e)) continue;
				if (e.owner.m_Destroyed)
				{
					s_Invokes.Remove(e);
					continue;
				}
				if (Time.time + 1e-5f < e.time) continue;
				if (e.repeat > 0f) e.time += e.repeat;
				else s_Invokes.Remove(e);
				if (!Call(e.owner, e.method, null))
				{
					Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (owner.gameObject != null && !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine, methodName);
			s_Coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (!ReferenceEquals(c.m_Owner, owner)) continue;
				if (methodName != null && c.m_MethodName != methodName) continue;
				if (routine != null && !ReferenceEquals(c.m_Root, routine)) continue;
				if (coroutine != null && !ReferenceEquals(c, coroutine)) continue;
				c.m_Done = true;
				s_Coroutines.Remove(c);
			}
		}

		/// <summary>Runs the coroutine until it yields something to wait for, or ends.</summary>
		static void Step(Coroutine c)
		{
			while (!c.m_Done)
			{
				IEnumerator top = c.m_Stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					moved = false;
					c.m_Stack.Clear();
				}
				if (c.m_Done) return;
				if (!moved)
				{
					if (c.m_Stack.Count > 0) c.m_Stack.Pop();
					if (c.m_Stack.Count == 0)
					{
						c.m_Done = true;
						s_Coroutines.Remove(c);
						return;
					}
					continue;
				}
				object y = top.Current;
				IEnumerator nested = y as IEnumerator;
				if (nested != null)
				{
					c.m_Stack.Push(nested);
					continue;
				}
				c.m_Waiting = y;
				c.m_YieldFrame = Time.frameCount;
				WaitForSeconds wfs = y as WaitForSeconds;
				c.m_ResumeAt = wfs != null ? Time.time + wfs.m_Seconds : 0f;
				return;
			}
		}

		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.m_Waiting;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is WaitForSeconds) return Time.frameCount > c.m_YieldFrame && Time.time + 1e-5f >= c.m_ResumeAt;
			Coroutine other = y as Coroutine;
			if (other != null) return other.m_Done;
			WWW www = y as WWW;
			if (www != null) return www.isDone;
			AsyncOperation op = y as AsyncOperation;
			if (op != null) return op.isDone;
			return Time.frameCount > c.m_YieldFrame;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in s_Coroutines.ToArray())
			{
				if (c.m_Done) continue;
				if (c.m_Owner.m_Destroyed)
				{
					c.m_Done = true;
					s_Coroutines.Remove(c);
					continue;
				}
				if (Ready(c, endOfFrame)) Step(c);
			}
		}

		// ---- Destroy ----

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void ProcessDestroys(bool all)
		{
			foreach (KeyValuePair<Object, float> p in s_PendingDestroy.ToArray())
			{
				if (!all && p.Value > Time.time + 1e-5f) continue;
				s_PendingDestroy.Remove(p);
				if (!p.Key.m_Destroyed) DestroyNow(p.Key);
			}
		}

		/// <summary>Destroys at once: OnDisable and OnDestroy of the scripts, then the object (and, for a GameObject, its children) is gone.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				List<GameObject> all = new List<GameObject>();
				CollectHierarchy(go, all);
				foreach (GameObject g in all) foreach (Component c in g.ComponentList.ToArray()) DisableForDestroy(c);
				foreach (GameObject g in all) foreach (Component c in g.ComponentList.ToArray()) FinishDestroy(c);
				go.transform.SetParentInternal(null);
				foreach (GameObject g in all)
				{
					g.MarkDestroyed();
					s_Objects.Remove(g);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp != null)
			{
				if (comp is Transform)
				{
					Debug.LogError("Destroying the transform component is not permitted. Destroy the game object instead.");
					return;
				}
				DisableForDestroy(comp);
				FinishDestroy(comp);
				if (comp.gameObject != null) comp.gameObject.ComponentList.Remove(comp);
				return;
			}
			obj.MarkDestroyed();
		}

		static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.ChildList) CollectHierarchy(child.gameObject, all);
		}

		static void DisableForDestroy(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !mb.m_Destroyed && mb.m_OnEnableCalled)
			{
				mb.m_OnEnableCalled = false;
				Call(mb, "OnDisable", null);
			}
		}

		static void FinishDestroy(Component c)
		{
			if (c.m_Destroyed) return;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null)
			{
				if (mb.m_Awoken) Call(mb, "OnDestroy", null);
				StopCoroutines(mb, null, null, null);
				CancelInvoke(mb, null);
				s_Behaviours.Remove(mb);
				s_Deferred.Remove(mb);
			}
			c.OnDetached();
			c.MarkDestroyed();
		}

		// ---- scenes ----

		internal static void RequestLoad(string name, bool additive, AsyncOperation op)
		{
			s_PendingLoads.Add(new PendingLoad { name = name, additive = additive, op = op });
			Application.isLoadingLevel = true;
		}

		/// <summary>Loads the named scene now (as a pending load does at the start of a frame).</summary>
		public static void LoadSceneNow(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject go in s_Objects.ToArray())
				{
					if (go.m_Destroyed || go.transform.parent != null || go.m_DontDestroyOnLoad) continue;
					DestroyNow(go);
				}
				s_PendingDestroy.RemoveAll(p => p.Key.m_Destroyed);
			}
			int index = LevelNames.IndexOf(name);
			if (!additive) Application.SetLoadedLevel(name, index < 0 ? 0 : index);
			BeginDeferAwake();
			try
			{
				if (SceneBuilder != null) SceneBuilder(name, additive);
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
			finally
			{
				EndDeferAwake();
			}
			if (!additive)
			{
				SendToAll("OnLevelWasLoaded", index < 0 ? 0 : index);
			}
		}

		static void ProcessPendingLoads()
		{
			while (s_PendingLoads.Count > 0)
			{
				PendingLoad p = s_PendingLoads[0];
				s_PendingLoads.RemoveAt(0);
				LoadSceneNow(p.name, p.additive);
				if (p.op != null) p.op.Complete();
			}
			Application.isLoadingLevel = false;
		}

		// ---- quit ----

		internal static void RequestQuit() { s_QuitPending = true; }
		internal static void CancelQuit() { s_QuitCancelled = true; }

		static void ProcessQuit()
		{
			s_QuitPending = false;
			s_QuitCancelled = false;
			SendToAll("OnApplicationQuit", null);
			if (s_QuitCancelled) return;
			QuitRequested = true;
			PlayerPrefs.Save();
			foreach (GameObject go in s_Objects.ToArray())
			{
				if (!go.m_Destroyed && go.transform.parent == null) DestroyNow(go);
			}
		}
	}

	public class YieldInstruction
	{
	}

	/// <summary>A running coroutine; yield it to wait until the coroutine ends.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Root;
		internal readonly string m_MethodName;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal object m_Waiting;
		internal int m_YieldFrame;
		internal float m_ResumeAt;
		internal bool m_Done;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Root = routine;
			m_MethodName = methodName;
			m_Stack.Push(routine);
		}
	}

	/// <summary>Waits the given seconds of game time (Time.time).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	/// <summary>Waits until the end of the frame (after OnGUI).</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A scene load in progress; done at the start of the frame that loads it.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; private set; }
		public float progress { get { return isDone ? 1f : 0f; } }
		public int priority { get; set; }
		public bool allowSceneActivation { get; set; } = true;

		internal void Complete() { isDone = true; }
	}
}
