// Stand-in for the game engine (UnityEngine): scene objects (components, tags, activity, messages, Find).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		readonly List<Component> m_Components = new List<Component>();
		bool m_ActiveSelf = true;
		string m_Tag = "Untagged";
		internal bool m_DontDestroyOnLoad;
		// A prefab asset (Resources' blank models): kept inactive; its clones start active.
		internal bool m_Asset;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			base.SetName(name);
			transform = (Transform)AttachNew(typeof(Transform));
			PlayerLoop.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get; internal set; }
		public GameObject gameObject { get { return this; } }

		public string tag
		{
			get { return m_Tag; }
			// Any string is stored as the tag here, with null or empty becoming Untagged; Unity
			// rejects, with an error, a tag that its tag manager does not define.
			set { m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		/// <summary>
		/// Any int is stored as the layer here; Unity accepts only layers 0 to 31 and logs an error
		/// for any other value.
		/// </summary>
		public int layer { get; set; }

		/// <summary>Marks scenery the editor batches; nothing follows from it here.</summary>
		public bool isStatic { get; set; }

		internal List<Component> ComponentList { get { return m_Components; } }

		// ---- activity ----

		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed) return false;
				for (Transform t = transform; t != null; t = t.parent)
				{
					if (!t.gameObject.m_ActiveSelf) return false;
				}
				return true;
			}
		}

		/// <summary>Old form: reads activeInHierarchy, sets this object alone.</summary>
		public bool active
		{
			get { return activeInHierarchy; }
			set { SetActive(value); }
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			PlayerLoop.RefreshHierarchy(this);
		}

		/// <summary>Sets this object and every child below it active or inactive.</summary>
		public void SetActiveRecursively(bool state)
		{
			SetActiveSilentlyRecursive(transform, state);
			PlayerLoop.RefreshHierarchy(this);
		}

		static void SetActiveSilentlyRecursive(Transform t, bool state)
		{
			t.gameObject.m_ActiveSelf = state;
			foreach (Transform c in t.ChildList) SetActiveSilentlyRecursive(c, state);
		}

		internal void SetActiveSilently(bool value) { m_ActiveSelf = value; }

		// ---- components ----

		internal Component AttachNew(Type type)
		{
			Component c;
			try
			{
				c = (Component)Activator.CreateInstance(type, true);
			}
			catch (Exception e)
			{
				Debug.LogError("AddComponent of " + type + " failed: " + (e.InnerException ?? e).Message);
				return null;
			}
			// As the engine's serializer does, a script's public arrays start empty, not null
			foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.FieldType.IsArray && !f.IsInitOnly && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			c.gameObject = this;
			m_Components.Add(c);
			PlayerLoop.ComponentAdded(c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + componentType);
				return null;
			}
			if (componentType == typeof(Transform)) return null;
			foreach (object a in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				RequireComponent r = (RequireComponent)a;
				foreach (Type req in new Type[] { r.m_Type0, r.m_Type1, r.m_Type2 })
				{
					if (req != null && GetComponent(req) == null) AddComponent(req);
				}
			}
			return AttachNew(componentType);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		/// <summary>Adds the component class of this name, looked up in every loaded assembly.</summary>
		public Component AddComponent(string className)
		{
			Type t = FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		static readonly Dictionary<string, Type> s_TypeByName = new Dictionary<string, Type>();

		internal static Type FindComponentType(string className)
		{
			if (string.IsNullOrEmpty(className)) return null;
			lock (s_TypeByName)
			{
				Type found;
				if (s_TypeByName.TryGetValue(className, out found)) return found;
				foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
				{
					Type[] types;
					try { types = asm.GetTypes(); }
					catch (ReflectionTypeLoadException e) { types = e.Types; }
					foreach (Type t in types)
					{
						if (t == null || !typeof(Component).IsAssignableFrom(t)) continue;
						if (t.Name == className || t.FullName == className)
						{
							found = t;
							break;
						}
					}
					if (found != null) break;
				}
				if (found != null) s_TypeByName[className] = found;
				return found;
			}
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			List<Component> list = new List<Component>();
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			return list.ToArray();
		}

		public T[] GetComponents<T>() { return Cast<T>(GetComponents(typeof(T))); }

		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in transform.ChildList)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return Cast<T>(GetComponentsInChildren(typeof(T), false)); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Cast<T>(GetComponentsInChildren(typeof(T), includeInactive)); }

		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			foreach (Component c in m_Components)
			{
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) list.Add(c);
			}
			foreach (Transform child in transform.ChildList)
			{
				child.gameObject.CollectInChildren(type, includeInactive, list);
			}
		}

		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

		internal static T[] Cast<T>(Component[] components)
		{
			T[] result = new T[components.Length];
			for (int i = 0; i < components.Length; i++) result[i] = (T)(object)components[i];
			return result;
		}

		// ---- messages ----

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = PlayerLoop.SendToObject(this, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void SendMessageUpwards(string methodName) { SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, object value) { SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (PlayerLoop.SendToObject(t.gameObject, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
			}
		}

		static bool Broadcast(GameObject go, string methodName, object parameter)
		{
			bool received = PlayerLoop.SendToObject(go, methodName, parameter);
			foreach (Transform child in go.transform.ChildList.ToArray())
			{
				if (Broadcast(child.gameObject, methodName, parameter)) received = true;
			}
			return received;
		}

		// ---- finding ----

		/// <summary>
		/// The first active object with this name; a name with '/' is a path of names down the
		/// hierarchy (a leading '/' starts at a root).
		/// </summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in PlayerLoop.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0; i--)
				{
					t = t.parent;
					if (t == null || t.name != parts[i]) { match = false; break; }
				}
				if (match && rooted && t.parent != null) match = false;
				if (match) return go;
			}
			return null;
		}


		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject go in PlayerLoop.AllGameObjects())
			{
				// A tag nobody defined simply matches nothing here and gives an empty array; Unity
				// throws for a tag its tag manager does not define.
				if (go.activeInHierarchy && go.m_Tag == tag) list.Add(go);
			}
			return list.ToArray();
		}

		/// <summary>A named object with the primitive's mesh filter, renderer and collider.</summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject go = new GameObject(type.ToString());
			string collider;
			switch (type)
			{
				case PrimitiveType.Sphere: collider = "SphereCollider"; break;
				case PrimitiveType.Capsule: collider = "CapsuleCollider"; break;
				case PrimitiveType.Plane: case PrimitiveType.Quad: collider = "MeshCollider"; break;
				default: collider = "BoxCollider"; break;
			}
			AddEngineComponent(go, "MeshFilter", null);
			AddEngineComponent(go, "MeshRenderer", typeof(Renderer));
			AddEngineComponent(go, collider, typeof(Collider));
			return go;
		}

		static void AddEngineComponent(GameObject go, string typeName, Type fallback)
		{
			Type t = typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
			if (t == null || t.IsAbstract) t = fallback;
			if (t != null && !t.IsAbstract) go.AddComponent(t);
		}
	}
}
