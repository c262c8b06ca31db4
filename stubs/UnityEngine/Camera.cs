// Stand-in for the game engine (UnityEngine): cameras, with real perspective and orthographic projection from the transform and the screen size (nothing is drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Color = 2,
		SolidColor = 2,
		Depth = 3,
		Nothing = 4
	}

	public enum RenderingPath
	{
		UsePlayerSettings = -1,
		VertexLit = 0,
		Forward = 1,
		DeferredLighting = 2
	}

	public sealed class Camera : Behaviour
	{
		// Every camera made, so that main can find one (destroyed ones are dropped as it looks).
		static readonly List<Camera> sCameras = new List<Camera>();

		float mAspect = -1f;
		float[] mLayerCullDistances = new float[32];

		public Camera()
		{
			sCameras.Add(this);
		}

		static List<Camera> Live()
		{
			sCameras.RemoveAll(c => c == null || c.gameObject == null);
			return sCameras;
		}

		static bool IsActive(Camera c)
		{
			return c.enabled && c.gameObject.activeInHierarchy;
		}

		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Live())
					if (IsActive(c) && c.gameObject.tag == "MainCamera")
						return c;
				return null;
			}
		}

		public float fieldOfView { get; set; } = 60f;
		public float fov { get { return fieldOfView; } set { fieldOfView = value; } }
		public float nearClipPlane { get; set; } = 0.3f;
		public float near { get { return nearClipPlane; } set { nearClipPlane = value; } }
		public float farClipPlane { get; set; } = 1000f;
		public float far { get { return farClipPlane; } set { farClipPlane = value; } }
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public RenderTexture targetTexture { get; set; }
		public RenderingPath renderingPath { get; set; } = RenderingPath.UsePlayerSettings;

		/// <summary>Per-layer cull distances; like the engine, the getter returns a copy.</summary>
		public float[] layerCullDistances
		{
			get { return (float[])mLayerCullDistances.Clone(); }
			set { mLayerCullDistances = value != null ? (float[])value.Clone() : new float[32]; }
		}

		public float aspect
		{
			get
			{
				if (mAspect > 0f)
					return mAspect;
				Rect p = pixelRect;
				return p.height > 0f ? p.width / p.height : 1f;
			}
			set { mAspect = value; }
		}

		float TargetWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		float TargetHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

		public Rect pixelRect
		{
			get
			{
				Rect r = rect;
				float w = TargetWidth, h = TargetHeight;
				return new Rect(r.x * w, r.y * h, r.width * w, r.height * h);
			}
			set
			{
				float w = TargetWidth, h = TargetHeight;
				rect = new Rect(w > 0f ? value.x / w : 0f, h > 0f ? value.y / h : 0f, w > 0f ? value.width / w : 0f, h > 0f ? value.height / h : 0f);
			}
		}

		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		/// <summary>Nothing is drawn here.</summary>
		public void Render()
		{
		}

		// Camera space: x right, y up, z forward (the transform's axes), ignoring scale.

		Vector3 Position { get { return transform != null ? transform.position : new Vector3(0f, 0f, 0f); } }
		Quaternion Rotation { get { return transform != null ? transform.rotation : new Quaternion(0f, 0f, 0f, 1f); } }

		static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
			float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
			float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
			float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
			return new Vector3(
				(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
				(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
				(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
		}

		static Quaternion Conjugate(Quaternion q)
		{
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}

		Vector3 WorldToCamera(Vector3 p)
		{
			Vector3 o = Position;
			return Rotate(Conjugate(Rotation), new Vector3(p.x - o.x, p.y - o.y, p.z - o.z));
		}

		Vector3 CameraToWorld(Vector3 v)
		{
			Vector3 r = Rotate(Rotation, v);
			Vector3 o = Position;
			return new Vector3(r.x + o.x, r.y + o.y, r.z + o.z);
		}

		// Half extents of the view at distance 1 (perspective) or absolute (orthographic).
		float HalfHeight { get { return orthographic ? orthographicSize : (float)Math.Tan(fieldOfView * 0.5f * Math.PI / 180.0); } }

		/// <summary>World point to viewport (0..1 across the camera's rect); z is the distance along the camera's forward axis.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = WorldToCamera(position);
			float hh = HalfHeight, hw = hh * aspect;
			float nx, ny;
			if (orthographic)
			{
				nx = v.x / hw;
				ny = v.y / hh;
			}
			else
			{
				float z = v.z != 0f ? v.z : 1e-6f;
				nx = v.x / (z * hw);
				ny = v.y / (z * hh);
			}
			return new Vector3((nx + 1f) * 0.5f, (ny + 1f) * 0.5f, v.z);
		}

		/// <summary>Viewport point (z = distance along forward) to world.</summary>
		Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float nx = position.x * 2f - 1f, ny = position.y * 2f - 1f;
			float hh = HalfHeight, hw = hh * aspect;
			Vector3 v = orthographic
				? new Vector3(nx * hw, ny * hh, position.z)
				: new Vector3(nx * hw * position.z, ny * hh * position.z, position.z);
			return CameraToWorld(v);
		}

		Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
		}

		Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return new Vector3(p.width != 0f ? (position.x - p.x) / p.width : 0f, p.height != 0f ? (position.y - p.y) / p.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			return ViewportToScreenPoint(WorldToViewportPoint(position));
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorldPoint(ScreenToViewportPoint(position));
		}

		/// <summary>A ray from the near plane through the viewport point.</summary>
		Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 through = orthographic
				? ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1f))
				: ViewportToWorldPoint(new Vector3(position.x, position.y, 1f));
			Vector3 from = orthographic ? origin : Position;
			float dx = through.x - from.x, dy = through.y - from.y, dz = through.z - from.z;
			float len = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
			if (len > 0f)
			{
				dx /= len;
				dy /= len;
				dz /= len;
			}
			return new Ray(origin, new Vector3(dx, dy, dz));
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			return ViewportPointToRay(ScreenToViewportPoint(position));
		}

		/// <summary>World to camera space in the engine's convention (camera looks down -z).</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			get
			{
				Quaternion q = Conjugate(Rotation);
				Vector3 ax = Rotate(q, new Vector3(1f, 0f, 0f));
				Vector3 ay = Rotate(q, new Vector3(0f, 1f, 0f));
				Vector3 az = Rotate(q, new Vector3(0f, 0f, 1f));
				Vector3 t = WorldToCamera(new Vector3(0f, 0f, 0f));
				Matrix4x4 m = new Matrix4x4();
				m.m00 = ax.x; m.m01 = ay.x; m.m02 = az.x; m.m03 = t.x;
				m.m10 = ax.y; m.m11 = ay.y; m.m12 = az.y; m.m13 = t.y;
				m.m20 = -ax.z; m.m21 = -ay.z; m.m22 = -az.z; m.m23 = -t.z;
				m.m33 = 1f;
				return m;
			}
		}

		/// <summary>The OpenGL-style projection of this camera.</summary>
		public Matrix4x4 projectionMatrix
		{
			// Only a getter: unlike Unity, a custom projection can't be assigned, so the matrix
			// always follows fieldOfView or orthographicSize, aspect and the clip planes.
			get
			{
				float n = nearClipPlane, f = farClipPlane;
				float hh = HalfHeight, hw = hh * aspect;
				Matrix4x4 m = new Matrix4x4();
				if (orthographic)
				{
					m.m00 = 1f / hw;
					m.m11 = 1f / hh;
					m.m22 = -2f / (f - n);
					m.m23 = -(f + n) / (f - n);
					m.m33 = 1f;
				}
				else
				{
					m.m00 = 1f / hw;
					m.m11 = 1f / hh;
					m.m22 = -(f + n) / (f - n);
					m.m23 = -2f * f * n / (f - n);
					m.m32 = -1f;
				}
				return m;
			}
		}
	}
}
