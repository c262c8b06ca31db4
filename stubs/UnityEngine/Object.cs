// Stand-in for the game engine (UnityEngine): the base of every engine object (name, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Base of every engine object. As in the engine, a destroyed object compares equal to null and
	/// converts to false, while the C# reference itself stays valid.
	/// </summary>
	public class Object
	{
		static int s_NextInstanceId = 1;
		static readonly List<WeakReference<Object>> s_Assets = new List<WeakReference<Object>>();

		string m_Name;
		readonly int m_InstanceId;
		internal bool m_Destroyed;

		public Object()
		{
			m_InstanceId = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
			if (!(this is GameObject) && !(this is Component))
			{
				lock (s_Assets)
				{
					if (s_Assets.Count > 4096 && s_Assets.Count % 1024 == 0)
					{
						s_Assets.RemoveAll(w => { Object o; return !w.TryGetTarget(out o) || o.m_Destroyed; });
					}
					s_Assets.Add(new WeakReference<Object>(this));
				}
			}
		}

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		public int GetInstanceID() { return m_InstanceId; }

		public override int GetHashCode() { return m_InstanceId; }
		public override bool Equals(object other)
		{
			Object o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return this == o;
		}
		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			if (xn || yn) return xn && yn;
			return ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		// ---- Instantiate ----

		public static Object Instantiate(Object original)
		{
			return CloneObject(original, false, Vector3.zero, Quaternion.identity);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return CloneObject(original, true, position, rotation);
		}
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)CloneObject(original, false, Vector3.zero, Quaternion.identity);
		}
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)CloneObject(original, true, position, rotation);
		}

		static Object CloneObject(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (comp != null) go = comp.gameObject;
			if (go == null)
			{
				// An asset (texture, material, clip ...): a shallow copy.
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, null);
				copy.m_Name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			PlayerLoop.BeginDeferAwake();
			try
			{
				clone = CloneHierarchy(go, null, map);
				clone.name = go.name + "(Clone)";
				if (placed)
				{
					clone.transform.position = position;
					clone.transform.rotation = rotation;
				}
				else
				{
					clone.transform.position = go.transform.position;
					clone.transform.rotation = go.transform.rotation;
				}
				// Fields that referred to objects inside the original now refer to their clones.
				foreach (KeyValuePair<Object, Object> pair in map)
				{
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				}
			}
			finally
			{
				PlayerLoop.EndDeferAwake();
			}
			if (comp != null)
			{
				Object mapped;
				return map.TryGetValue(comp, out mapped) ? mapped : null;
			}
			return clone;
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject clone = new GameObject(source.name);
			clone.tag = source.tag;
			clone.layer = source.layer;
			clone.SetActiveSilently(source.activeSelf || source.m_Asset);
			map[source] = clone;
			map[source.transform] = clone.transform;
			if (parent != null) clone.transform.SetParentInternal(parent);
			clone.transform.localPosition = source.transform.localPosition;
			clone.transform.localRotation = source.transform.localRotation;
			clone.transform.localScale = source.transform.localScale;
			foreach (Component c in source.ComponentList)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component copy = clone.AttachNew(c.GetType());
				if (copy == null) continue;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)copy).SetEnabledSilently(b.enabled);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.ChildList)
			{
				if (!child.m_Destroyed) CloneHierarchy(child.gameObject, clone.transform, map);
			}
			return clone;
		}

		static readonly Dictionary<Type, FieldInfo[]> s_FieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// The fields a clone takes over: all of an engine type's own state; of a script, what the
		/// engine serializes (public or [SerializeField], not [NonSerialized] or readonly, of a
		/// serializable type); the rest keep their initial values, as in the engine.
		/// </summary>
		static FieldInfo[] CopyableFields(Type t)
		{
			lock (s_FieldCache)
			{
				FieldInfo[] fields;
				if (s_FieldCache.TryGetValue(t, out fields)) return fields;
				List<FieldInfo> list = new List<FieldInfo>();
				for (Type cur = t; cur != null && cur != typeof(Object) && cur != typeof(Component) && cur != typeof(Behaviour) && cur != typeof(MonoBehaviour); cur = cur.BaseType)
				{
					bool engine = cur.Assembly == typeof(Object).Assembly;
					foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (engine || (!f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializable(f.FieldType)))
						{
							list.Add(f);
						}
					}
				}
				fields = list.ToArray();
				s_FieldCache[t] = fields;
				return fields;
			}
		}

		static bool IsSerializable(Type t)
		{
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopyableFields(from.GetType()))
			{
				bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
				f.SetValue(to, CopyValue(f.GetValue(from), map, engine));
			}
		}

		/// <summary>
		/// A field's value for the clone: references into the cloned hierarchy point to the clones;
		/// arrays and lists are copied, and so are plain serializable objects (of a script) or the
		/// engine's own helper objects (of an engine component), so that no two objects share state.
		/// </summary>
		static object CopyValue(object v, Dictionary<Object, Object> map, bool engine)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				return map != null && map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			Array a = v as Array;
			if (a != null)
			{
				Array copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map, engine), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				System.Collections.IList src = (System.Collections.IList)v;
				System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(t);
				foreach (object e in src) copy.Add(CopyValue(e, map, engine));
				return copy;
			}
			if (engine && t.Assembly == typeof(Object).Assembly && !typeof(Delegate).IsAssignableFrom(t))
			{
				object copy = s_MemberwiseClone.Invoke(v, null);
				for (Type cur = t; cur != null && cur != typeof(object); cur = cur.BaseType)
				{
					foreach (FieldInfo f in cur.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						Object r = f.GetValue(copy) as Object;
						Object mapped;
						if (r != null && map != null && map.TryGetValue(r, out mapped)) f.SetValue(copy, mapped);
					}
				}
				return copy;
			}
			if (!engine && t.IsDefined(typeof(SerializableAttribute), false)) return s_MemberwiseClone.Invoke(v, null);
			return v;
		}

		// ---- Destroy ----

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			PlayerLoop.ScheduleDestroy(obj, t);
		}
		public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
		public static void DestroyObject(Object obj, float t) { Destroy(obj, t); }
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// The allowDestroyingAssets argument is ignored here, so assets are destroyed whether it
		/// is true or false; Unity refuses to destroy an asset unless this argument is true and
		/// logs an error instead.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			PlayerLoop.DestroyNow(obj);
		}

		internal void MarkDestroyed() { m_Destroyed = true; }

		/// <summary>The object (its root GameObject, for a scene object) survives scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (IsNull(target)) return;
			GameObject go = target as GameObject;
			Component c = target as Component;
			if (c != null) go = c.gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		// ---- Find ----

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		/// <summary>Every live object of the type; scene objects only when active.</summary>
		public static Object[] FindObjectsOfType(Type type) { return ToTypedArray(type, FindAll(type, false)); }

		/// <summary>An array whose element type is the type asked for, as the engine gives.</summary>
		internal static Object[] ToTypedArray(Type type, List<Object> all)
		{
			Array result = Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), all.Count);
			for (int i = 0; i < all.Count; i++) result.SetValue(all[i], i);
			return (Object[])result;
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<Object> all = FindAll(typeof(T), false);
			T[] result = new T[all.Count];
			for (int i = 0; i < all.Count; i++) result[i] = (T)all[i];
			return result;
		}
		public static Object[] FindSceneObjectsOfType(Type type) { return FindObjectsOfType(type); }

		internal static List<Object> FindAll(Type type, bool includeInactive)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in PlayerLoop.AllGameObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.ComponentList)
				{
					if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
				}
			}
			if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type))
			{
				lock (s_Assets)
				{
					foreach (WeakReference<Object> w in s_Assets)
					{
						Object o;
						if (w.TryGetTarget(out o) && !o.m_Destroyed && type.IsInstanceOfType(o)) result.Add(o);
					}
				}
			}
			return result;
		}
	}
}
