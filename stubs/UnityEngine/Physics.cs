// Stand-in for the game engine (UnityEngine): physics, plain. Casts and overlaps test colliders' world bounds; bodies move by their velocity; triggers, collisions and the mouse send their messages; no forces, no collision response.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force = 0,
		Impulse = 1,
		VelocityChange = 2,
		Acceleration = 5
	}

	public enum CollisionDetectionMode
	{
		Discrete = 0,
		Continuous = 1,
		ContinuousDynamic = 2
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2,
		FreezePositionY = 4,
		FreezePositionZ = 8,
		FreezeRotationX = 16,
		FreezeRotationY = 32,
		FreezeRotationZ = 64,
		FreezePosition = 14,
		FreezeRotation = 112,
		FreezeAll = 126
	}

	/// <summary>
	/// Casts and overlaps test the world bounds of the enabled colliders on active objects, nearest
	/// hit first; a ray that starts inside a collider does not hit it. Each fixed step (Step) moves
	/// bodies by their velocity and sends the trigger and collision messages; each frame
	/// (SendMouseEvents) the collider under the mouse gets the mouse messages.
	/// </summary>
	public class Physics
	{
		public const int IgnoreRaycastLayer = 4;
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;

		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { RaycastHit h; return Raycast(origin, direction, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { RaycastHit h; return Raycast(origin, direction, out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(origin, direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(origin, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return First(Cast(origin, direction, 0f, Vector3.zero, distance, layerMask), out hitInfo); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, float.PositiveInfinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, distance, layerMask); }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(origin, direction, distance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return Cast(origin, direction, 0f, Vector3.zero, distance, layerMask).ToArray(); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray.origin, ray.direction, distance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return RaycastAll(ray.origin, ray.direction, distance, layerMask); }

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask)
		{
			Vector3 d = end - start;
			return Raycast(start, d, out hitInfo, d.magnitude, layerMask);
		}

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { return SphereCast(origin, radius, direction, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return First(Cast(origin, direction, radius, Vector3.zero, distance, layerMask), out hitInfo); }

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask) { return Cast(origin, direction, radius, Vector3.zero, distance, layerMask).ToArray(); }

		// A capsule sweeps as the box around its segment, grown by its radius.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			return First(Cast((point1 + point2) * 0.5f, direction, radius, HalfSpan(point1, point2), distance, layerMask), out hitInfo);
		}

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask)
		{
			return Cast((point1 + point2) * 0.5f, direction, radius, HalfSpan(point1, point2), distance, layerMask).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			List<Collider> found = new List<Collider>();
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 near = Vector3.Min(Vector3.Max(position, b.min), b.max);
				if ((near - position).sqrMagnitude <= radius * radius) found.Add(c);
			}
			return found.ToArray();
		}

		static Vector3 HalfSpan(Vector3 a, Vector3 b)
		{
			return new Vector3(Math.Abs(a.x - b.x), Math.Abs(a.y - b.y), Math.Abs(a.z - b.z)) * 0.5f;
		}

		static bool First(List<RaycastHit> hits, out RaycastHit hitInfo)
		{
			hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
			return hits.Count > 0;
		}

		/// <summary>The enabled colliders with some volume on active objects in the mask's layers.</summary>
		static List<Collider> Colliders(int layerMask)
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Object.FindAll(typeof(Collider), false))
			{
				Collider c = (Collider)o;
				if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Vector3 s = c.LocalSize;
				if (s.x > 0f || s.y > 0f || s.z > 0f) list.Add(c);
			}
			return list;
		}

		/// <summary>
		/// Sweeps a box of half size grow (plus radius) from origin along direction: each collider's
		/// bounds, grown by as much, against the ray (slabs); nearest first.
		/// </summary>
		static List<RaycastHit> Cast(Vector3 origin, Vector3 direction, float radius, Vector3 grow, float distance, int layerMask)
		{
			List<RaycastHit> hits = new List<RaycastHit>();
			Vector3 dir = direction.normalized;
			if (dir == Vector3.zero) return hits;
			Vector3 g = grow + new Vector3(radius, radius, radius);
			foreach (Collider c in Colliders(layerMask))
			{
				Bounds b = c.bounds;
				Vector3 min = b.min - g, max = b.max + g;
				if (origin.x > min.x && origin.x < max.x && origin.y > min.y && origin.y < max.y && origin.z > min.z && origin.z < max.z) continue;
				float enter = 0f, exit = float.PositiveInfinity;
				int axis = -1;
				bool miss = false;
				for (int i = 0; i < 3 && !miss; i++)
				{
					float o = origin[i], d = dir[i], lo = min[i], hi = max[i];
					if (Math.Abs(d) < 1e-8f)
					{
						miss = o < lo || o > hi;
						continue;
					}
					float t1 = (lo - o) / d, t2 = (hi - o) / d;
					if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
					if (t1 > enter) { enter = t1; axis = i; }
					exit = Math.Min(exit, t2);
					miss = enter > exit;
				}
				if (miss || axis < 0 || enter > distance) continue;
				Vector3 normal = Vector3.zero;
				normal[axis] = dir[axis] > 0f ? -1f : 1f;
				hits.Add(new RaycastHit { collider = c, distance = enter, point = origin + dir * enter, normal = normal });
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits;
		}

		// ---- the player loop's ----

		class Contact
		{
			public bool trigger;
			public bool seen;
		}

		static readonly Dictionary<KeyValuePair<Collider, Collider>, Contact> s_Contacts = new Dictionary<KeyValuePair<Collider, Collider>, Contact>();
		static GameObject s_MouseOver;
		static GameObject s_MousePressed;

		// The object whose body moves the collider: the nearest Rigidbody or CharacterController above it.
		static GameObject Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				if (t.GetComponent<Rigidbody>() != null || t.GetComponent<CharacterController>() != null) return t.gameObject;
			}
			return null;
		}

		/// <summary>
		/// One fixed step: bodies move by their velocity; then a collider of a body that starts,
		/// keeps or stops overlapping a trigger gets OnTriggerEnter/Stay/Exit, as does the trigger;
		/// two solid colliders (one of them a body's) that start to overlap get OnCollisionEnter.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (Object o in Object.FindAll(typeof(Rigidbody), false))
			{
				Rigidbody body = (Rigidbody)o;
				if (!body.isKinematic && body.velocity != Vector3.zero) body.position += body.velocity * dt;
			}
			List<Collider> all = Colliders(AllLayers);
			foreach (Contact c in s_Contacts.Values) c.seen = false;
			for (int i = 0; i < all.Count; i++)
			{
				GameObject bodyA = Body(all[i]);
				Bounds a = all[i].bounds;
				for (int j = 0; j < all.Count; j++)
				{
					if (i == j || bodyA == null) continue;
					GameObject bodyB = Body(all[j]);
					// A pair of two bodies is met once, from its first collider.
					if (bodyB == bodyA || (bodyB != null && j < i) || all[i].gameObject == all[j].gameObject) continue;
					if (!a.Intersects(all[j].bounds)) continue;
					KeyValuePair<Collider, Collider> key = new KeyValuePair<Collider, Collider>(all[i], all[j]);
					Contact contact;
					bool trigger = all[i].isTrigger || all[j].isTrigger;
					if (!s_Contacts.TryGetValue(key, out contact))
					{
						s_Contacts[key] = contact = new Contact { trigger = trigger };
						if (trigger) SendPair(key, "OnTriggerEnter");
						else SendCollision(key);
					}
					else if (trigger)
					{
						SendPair(key, "OnTriggerStay");
					}
					contact.seen = true;
				}
			}
			List<KeyValuePair<Collider, Collider>> gone = new List<KeyValuePair<Collider, Collider>>();
			foreach (KeyValuePair<KeyValuePair<Collider, Collider>, Contact> p in s_Contacts)
			{
				if (!p.Value.seen) gone.Add(p.Key);
			}
			foreach (KeyValuePair<Collider, Collider> key in gone)
			{
				if (s_Contacts[key].trigger && key.Key != null && key.Value != null) SendPair(key, "OnTriggerExit");
				s_Contacts.Remove(key);
			}
		}

		static void SendPair(KeyValuePair<Collider, Collider> pair, string message)
		{
			PlayerLoop.SendToObject(pair.Key.gameObject, message, pair.Value);
			PlayerLoop.SendToObject(pair.Value.gameObject, message, pair.Key);
		}

		static void SendCollision(KeyValuePair<Collider, Collider> pair)
		{
			PlayerLoop.SendToObject(pair.Key.gameObject, "OnCollisionEnter", NewCollision(pair.Value, pair.Key));
			PlayerLoop.SendToObject(pair.Value.gameObject, "OnCollisionEnter", NewCollision(pair.Key, pair.Value));
		}

		static Collision NewCollision(Collider other, Collider self)
		{
			Rigidbody a = other.GetComponentInParent<Rigidbody>(), b = self.GetComponentInParent<Rigidbody>();
			Vector3 va = a != null ? a.velocity : Vector3.zero, vb = b != null ? b.velocity : Vector3.zero;
			Bounds overlap = other.bounds;
			Vector3 point = Vector3.Min(Vector3.Max(self.bounds.center, overlap.min), overlap.max);
			return new Collision
			{
				collider = other,
				rigidbody = a,
				relativeVelocity = va - vb,
				contacts = new ContactPoint[] { new ContactPoint { point = point, normal = (self.bounds.center - point).normalized, otherCollider = other } }
			};
		}

		/// <summary>
		/// The mouse messages of a frame: the collider under the mouse (a ray from Camera.main) gets
		/// OnMouseEnter/OnMouseOver/OnMouseExit; the left button's press OnMouseDown (then
		/// OnMouseDrag while held), its release OnMouseUp, and OnMouseUpAsButton when it is let go
		/// over the collider it was pressed on.
		/// </summary>
		internal static void SendMouseEvents()
		{
			Camera cam = Camera.main;
			GameObject over = null;
			RaycastHit hit;
			if (cam != null && Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, cam.farClipPlane, cam.cullingMask & DefaultRaycastLayers))
			{
				over = hit.collider.gameObject;
			}
			if (over != s_MouseOver)
			{
				if (s_MouseOver != null) PlayerLoop.SendToObject(s_MouseOver, "OnMouseExit", null);
				if (over != null) PlayerLoop.SendToObject(over, "OnMouseEnter", null);
				s_MouseOver = over;
			}
			if (over != null) PlayerLoop.SendToObject(over, "OnMouseOver", null);
			if (Input.GetMouseButtonDown(0))
			{
				s_MousePressed = over;
				if (over != null) PlayerLoop.SendToObject(over, "OnMouseDown", null);
			}
			else if (s_MousePressed != null && Input.GetMouseButton(0))
			{
				PlayerLoop.SendToObject(s_MousePressed, "OnMouseDrag", null);
			}
			if (Input.GetMouseButtonUp(0) && s_MousePressed != null)
			{
				PlayerLoop.SendToObject(s_MousePressed, "OnMouseUp", null);
				if (over == s_MousePressed) PlayerLoop.SendToObject(over, "OnMouseUpAsButton", null);
				s_MousePressed = null;
			}
		}

		internal static void Reset()
		{
			s_Contacts.Clear();
			s_MouseOver = s_MousePressed = null;
		}
	}

	public class PhysicMaterial : Object
	{
		public PhysicMaterial(string name)
		{
			this.name = name;
		}

		public float dynamicFriction { get; set; } = 0.6f;
		public float staticFriction { get; set; } = 0.6f;
		public float bounciness { get; set; }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public RigidbodyConstraints constraints { get; set; }
		public CollisionDetectionMode collisionDetectionMode { get; set; }
		public Vector3 centerOfMass { get; set; }
		public Vector3 inertiaTensor { get; set; } = new Vector3(1f, 1f, 1f);
		public Quaternion inertiaTensorRotation { get; set; } = new Quaternion(0f, 0f, 0f, 1f);

		public Vector3 position
		{
			get { return transform != null ? transform.position : new Vector3(0f, 0f, 0f); }
			set { if (transform != null) transform.position = value; }
		}

		public Quaternion rotation
		{
			get { return transform != null ? transform.rotation : new Quaternion(0f, 0f, 0f, 1f); }
			set { if (transform != null) transform.rotation = value; }
		}

		public void MovePosition(Vector3 position)
		{
			this.position = position;
		}

		public void MoveRotation(Quaternion rot)
		{
			rotation = rot;
		}

		/// <summary>Impulse and velocity-change forces change the velocity at once; continuous ones have no simulation to act in.</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (isKinematic)
				return;
			Vector3 v = velocity;
			if (mode == ForceMode.VelocityChange)
				velocity = new Vector3(v.x + force.x, v.y + force.y, v.z + force.z);
			else if (mode == ForceMode.Impulse && mass > 0f)
				velocity = new Vector3(v.x + force.x / mass, v.y + force.y / mass, v.z + force.z / mass);
		}

		public void AddForce(Vector3 force)
		{
			AddForce(force, ForceMode.Force);
		}

		public void AddForce(float x, float y, float z)
		{
			AddForce(new Vector3(x, y, z), ForceMode.Force);
		}

		public void AddTorque(Vector3 torque)
		{
		}

		public void AddTorque(Vector3 torque, ForceMode mode)
		{
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
		{
		}

		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier, ForceMode mode)
		{
		}

		public void Sleep()
		{
		}

		public void WakeUp()
		{
		}
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }

		/// <summary>World bounds: centred on the transform, sized by the collider's shape (scale ignored).</summary>
		public Bounds bounds
		{
			get
			{
				Vector3 p = transform != null ? transform.position : new Vector3(0f, 0f, 0f);
				Vector3 c = LocalCenter, s = LocalSize;
				return new Bounds(new Vector3(p.x + c.x, p.y + c.y, p.z + c.z), s);
			}
		}

		internal virtual Vector3 LocalCenter { get { return new Vector3(0f, 0f, 0f); } }
		internal virtual Vector3 LocalSize { get { return new Vector3(0f, 0f, 0f); } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
		public Vector3 extents { get { Vector3 s = size; return new Vector3(s.x * 0.5f, s.y * 0.5f, s.z * 0.5f); } set { size = new Vector3(value.x * 2f, value.y * 2f, value.z * 2f); } }
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return size; } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 LocalSize { get { return new Vector3(radius * 2f, radius * 2f, radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 LocalSize
		{
			get
			{
				float d = radius * 2f;
				return new Vector3(d, Math.Max(height, d), d);
			}
		}
	}

	public class MeshCollider : Collider
	{
		public Mesh sharedMesh { get; set; }
		public bool convex { get; set; }
		internal override Vector3 LocalCenter { get { return sharedMesh != null ? sharedMesh.bounds.center : new Vector3(0f, 0f, 0f); } }
		internal override Vector3 LocalSize { get { return sharedMesh != null ? sharedMesh.bounds.size : new Vector3(0f, 0f, 0f); } }
	}

	public struct WheelFrictionCurve
	{
		public float extremumSlip { get; set; }
		public float extremumValue { get; set; }
		public float asymptoteSlip { get; set; }
		public float asymptoteValue { get; set; }
		public float stiffness { get; set; }
	}

	public class WheelCollider : Collider
	{
		public float motorTorque { get; set; }
		public float brakeTorque { get; set; }
		public float steerAngle { get; set; }
		public WheelFrictionCurve forwardFriction { get; set; }
		public WheelFrictionCurve sidewaysFriction { get; set; }
		public float rpm { get { return 0f; } }
	}

	[Flags]
	public enum CollisionFlags
	{
		None = 0,
		Sides = 1,
		Above = 2,
		Below = 4
	}

	/// <summary>Moves without collision: nothing is in the way here. Its bounds are a capsule's.</summary>
	public class CharacterController : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public Vector3 velocity { get; private set; }
		public bool isGrounded { get { return false; } }
		internal override Vector3 LocalCenter { get { return center; } }

		internal override Vector3 LocalSize
		{
			get
			{
				float d = radius * 2f;
				return new Vector3(d, Math.Max(height, d), d);
			}
		}

		/// <summary>Moves by motion at once.</summary>
		public CollisionFlags Move(Vector3 motion)
		{
			if (transform != null)
			{
				transform.position += motion;
				float dt = Time.deltaTime;
				velocity = dt > 0f ? motion * (1f / dt) : Vector3.zero;
			}
			return CollisionFlags.None;
		}

		/// <summary>Moves at speed (units per second, y ignored) for this frame; there is no ground, so it is never grounded.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			Move(new Vector3(speed.x, 0f, speed.z) * Time.deltaTime);
			return false;
		}
	}

	public struct ContactPoint
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public Collider otherCollider { get; set; }
	}

	public class Collision
	{
		public Vector3 relativeVelocity { get; set; }
		public Rigidbody rigidbody { get; set; }
		public Collider collider { get; set; }
		public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
		public Transform transform { get { return rigidbody != null ? rigidbody.transform : (collider != null ? collider.transform : null); } }
		public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : (collider != null ? collider.gameObject : null); } }
	}

	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public class FixedJoint : Joint
	{
	}
}
