// Stand-in for the game engine (UnityEngine): renderers, meshes, lights and render settings, plain (they store what is set; nothing is drawn).
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		Material[] mShared = { new Material(Shader.Find("Diffuse")) };
		bool mInstanced;

		public bool enabled { get; set; } = true;
		public bool castShadows { get; set; } = true;
		public bool receiveShadows { get; set; } = true;

		/// <summary>Drawn this frame: enabled on an active object (there is no culling here).</summary>
		public bool isVisible
		{
			get { return enabled && gameObject != null && gameObject.activeInHierarchy; }
		}

		/// <summary>World bounds: a point at the transform's position (no mesh extents here).</summary>
		public Bounds bounds
		{
			get { return new Bounds(transform != null ? transform.position : new Vector3(0f, 0f, 0f), new Vector3(0f, 0f, 0f)); }
		}

		public Material sharedMaterial
		{
			get { return mShared.Length > 0 ? mShared[0] : null; }
			set
			{
				if (mShared.Length == 0)
					mShared = new Material[1];
				mShared[0] = value;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])mShared.Clone(); }
			set
			{
				mShared = value != null ? (Material[])value.Clone() : new Material[0];
				mInstanced = false;
			}
		}

		/// <summary>Like the engine, the first use gives this renderer its own copies of the shared materials.</summary>
		public Material[] materials
		{
			get
			{
				if (!mInstanced)
				{
					for (int i = 0; i < mShared.Length; i++)
						if (mShared[i] != null)
						{
							Material copy = new Material(mShared[i]);
							copy.name = mShared[i].name + " (Instance)";
							mShared[i] = copy;
						}
					mInstanced = true;
				}
				return (Material[])mShared.Clone();
			}
			set { sharedMaterials = value; mInstanced = true; }
		}

		public Material material
		{
			get
			{
				Material[] all = materials;
				return all.Length > 0 ? all[0] : null;
			}
			set
			{
				sharedMaterial = value;
				mInstanced = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public enum SkinQuality
	{
		Auto = 0,
		Bone1 = 1,
		Bone2 = 2,
		Bone4 = 4
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Mesh sharedMesh { get; set; }
		public SkinQuality quality { get; set; }
		public bool updateWhenOffscreen { get; set; }
	}

	public class LineRenderer : Renderer
	{
		Vector3[] mPositions = new Vector3[0];

		public void SetVertexCount(int count)
		{
			Array.Resize(ref mPositions, Math.Max(0, count));
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index >= 0 && index < mPositions.Length)
				mPositions[index] = position;
		}

		/// <summary>
		/// Widths and colours are dropped, unlike Unity, which stores them for drawing.
		/// </summary>
		public void SetWidth(float start, float end)
		{
		}

		public void SetColors(Color start, Color end)
		{
		}
	}

	public class TrailRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		/// <summary>
		/// The getter returns the stored mesh itself. Unity's MeshFilter.mesh gives this filter its
		/// own copy of the shared mesh on first use.
		/// </summary>
		public Mesh mesh { get; set; } = new Mesh();
	}

	public enum LightType
	{
		Spot = 0,
		Directional = 1,
		Point = 2
	}

	public sealed class Light : Behaviour
	{
		public LightType type { get; set; } = LightType.Point;
		public float intensity { get; set; } = 1f;
		public float spotAngle { get; set; } = 30f;
		public int cullingMask { get; set; } = -1;
	}

	public sealed class RenderSettings : Object
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; } = new Color(0.5f, 0.5f, 0.5f, 1f);
		public static float fogDensity { get; set; } = 0.01f;
		public static Color ambientLight { get; set; } = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public enum LightmapsMode
	{
		NonDirectional = 0,
		CombinedDirectional = 1
	}

	public sealed class LightmapData
	{
	}

	public sealed class LightmapSettings : Object
	{
		static LightmapData[] sLightmaps = new LightmapData[0];

		public static LightmapData[] lightmaps
		{
			get { return (LightmapData[])sLightmaps.Clone(); }
			set { sLightmaps = value != null ? (LightmapData[])value.Clone() : new LightmapData[0]; }
		}

		public static LightmapsMode lightmapsMode { get; set; }
	}

	/// <summary>Image copies: nothing is drawn, so Blit leaves the target as it is.</summary>
	public sealed class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest, Material mat)
		{
		}
	}

	/// <summary>Low-level drawing: nothing is drawn here.</summary>
	public sealed class GL
	{
		public const int LINES = 1;
		public const int QUADS = 7;

		public static void PushMatrix()
		{
		}

		public static void PopMatrix()
		{
		}

		public static void LoadPixelMatrix(float left, float right, float bottom, float top)
		{
		}

		public static void Begin(int mode)
		{
		}

		public static void End()
		{
		}

		public static void Color(Color c)
		{
		}

		public static void TexCoord2(float x, float y)
		{
		}

		public static void Vertex3(float x, float y, float z)
		{
		}
	}

	/// <summary>Editor gizmos: never drawn in a player.</summary>
	public sealed class Gizmos
	{
		public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

		public static void DrawRay(Vector3 from, Vector3 direction)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
