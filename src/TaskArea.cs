/// <summary>
/// Builds a circular task region from a spawn point set: the center and radius come from Utils over
/// the points' positions, and the radius is raised to at least AREA_MIN_RADIUS. The circle then
/// drives a player distance check and a minimap cylinder marker, which CreateMarker builds and
/// DestroyMarker removes.
/// </summary>
public class TaskArea
{
	public static float AREA_MIN_RADIUS =	5;
	public static string	objectName = "TaskArea";
	private static string _textureName = "TaskArea";
    public	UnityEngine.Vector3		center;
	public	float					radius;
	public	string					name;

	public	TaskArea(SpawnPointSet spawnSet)
	{
		System.Collections.Generic.List<UnityEngine.Vector3>	points = new System.Collections.Generic.List<UnityEngine.Vector3>();
		
		foreach (SpawnPoint sp in	spawnSet.Sps)
		{
			points.Add(sp.position);
		}
		
		center = Utils	.GetCenter(points);
		radius = Utils	.MaxRadius(center, points);
		
		
		// Grouped or single points still get a visible area; a computed radius of 2 becomes 5.
		radius = UnityEngine.Mathf		.Max(radius, AREA_MIN_RADIUS);
		name = spawnSet.Name;
	}

    private UnityEngine.GameObject mMarker;
    public UnityEngine.GameObject marker
    {
        get
        {
            return mMarker;
        }
    }

    public static void LoadTexture()
    {
        DownloadManager.LoadAsset(_textureName, TextureLoaded, typeof(UnityEngine.Texture2D));
    }

    private static void TextureLoaded(string path, object texture2d, object param)
    {
    }

    public float GetPlayerDistanceToArea()
    {
        // Subtracting the radius measures to the circle's edge, so a player 3 units from center
        // with radius 5 gets -2, meaning inside.
        float distance = UnityEngine.Vector3.Distance(center, PlayerController.Instance.gameObject.transform.position) - radius;
        return distance;
    }

    public void CreateMarker()
    {
        {
			// An existing marker is reused, but the settings below are reapplied on each call.
			if (mMarker == null)
			{
				mMarker = UnityEngine.GameObject.CreatePrimitive(UnityEngine.PrimitiveType.Cylinder);
			}
			
            if (mMarker != null)
            {
                mMarker.layer = RaycastLayer.MiniMap;
                // A Unity cylinder primitive is 1 unit wide, so scaling x and z by twice the
                // radius matches the area's circle.
                mMarker.transform.localScale = UnityEngine.Vector3.right * radius * 2 + UnityEngine.Vector3.forward * radius * 2;
                mMarker.transform.localScale = new UnityEngine.Vector3(mMarker.transform.localScale.x, 120, mMarker.transform.localScale.z);
                mMarker.name = objectName;
                mMarker.transform.position = center;
                mMarker.transform.position = new UnityEngine.Vector3(mMarker.transform.position.x, 120, mMarker.transform.position.z);
				
                UnityEngine.Collider collider = mMarker.GetComponent<UnityEngine.Collider>();
                // Removing the collider keeps the marker out of physics and raycasts.
                UnityEngine.Object.Destroy(collider);

                UnityEngine.MeshRenderer renderer = mMarker.GetComponent<UnityEngine.MeshRenderer>();
                if (renderer)
                {
					renderer.material.shader = UnityEngine.Shader.Find("Particles/Additive");
					renderer.material.SetColor("_TintColor", new UnityEngine.Color(0.8398437500f, 0.0390625000f, 0.0390625000f, 0.234375f));

                    renderer.material.SetTexture("_MainTex", DownloadManager.LoadFromResources("UI/Skins/Task/TaskArea") as UnityEngine.Texture);
                }
                mMarker.AddComponent<TaskAreaBlinking>();
            }
        }
    }

    public void DestroyMarker()
    {
        UnityEngine.Object.DestroyImmediate(mMarker);
    }
}
