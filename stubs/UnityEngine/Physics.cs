// Stand-in for the game engine (UnityEngine): physics, plain. Bodies and colliders store what is set; there is no simulation, and casts and overlaps hit nothing.
using System;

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

	public class Physics
	{
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance, int layerMask) { return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }

		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return new RaycastHit[0]; }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) { return new RaycastHit[0]; }

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) { hitInfo = new RaycastHit(); return false; }

		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance) { hitInfo = new RaycastHit(); return false; }
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }

		public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float distance, int layerMask) { return new RaycastHit[0]; }

		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { hitInfo = new RaycastHit(); return false; }

		public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float distance, int layerMask) { return new RaycastHit[0]; }

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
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
		public PhysicMaterial material { get; set; } = new PhysicMaterial("Default");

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

	/// <summary>Moves without collision: nothing is in the way here.</summary>
	public class CharacterController : Collider
	{
		/// <summary>Moves at speed (units per second, y ignored) for this frame; there is no ground, so it is never grounded.</summary>
		public bool SimpleMove(Vector3 speed)
		{
			if (transform != null)
			{
				float dt = Time.deltaTime;
				Vector3 p = transform.position;
				transform.position = new Vector3(p.x + speed.x * dt, p.y, p.z + speed.z * dt);
			}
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
