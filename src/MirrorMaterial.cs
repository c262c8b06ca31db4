using UnityEngine;

/// <summary>
/// Helper script to allow a camera to render a mirrored material.
/// 
/// If no camera is assigned, the first camera in this object's
/// children is used. The camera renders into a copy of its target
/// texture, which becomes the main texture of the mirror mesh's
/// material.
/// 
/// If materialName is set, only the mirror mesh's materials with
/// that name receive the texture.
/// </summary>
public class MirrorMaterial : MonoBehaviour
{
	public Camera mirrorCamera;
	public GameObject mirrorMesh;
	public string materialName;
	
	private RenderTexture renderTexture;
	
	void Start()
	{
		if(mirrorCamera == null)
		{
			mirrorCamera = this.GetComponentInChildren<Camera>();
		}
		
		if(mirrorCamera != null
		&& mirrorMesh != null
		&& mirrorCamera.targetTexture != null)
		{
			// A copy, so each mirror draws into its own texture instead of the shared asset; the
			// camera is pointed at the copy.
			renderTexture = Instantiate(mirrorCamera.targetTexture);
			mirrorCamera.targetTexture = renderTexture;
			
			MeshRenderer meshRenderer = mirrorMesh.GetComponent<MeshRenderer>();
			if(meshRenderer != null)
			{
				if(string.IsNullOrEmpty(materialName) == true)
				{
					// .material gives this renderer its own instance, so other objects using the
					// same material keep their texture.
					meshRenderer.material.SetTexture("_MainTex", renderTexture);
				}
				else
				{
					foreach(Material material in meshRenderer.materials)
					{
						// Unity adds " (Instance)" to the names of per-renderer material copies,
						// so both forms must match.
						if(material.name == materialName
						|| material.name == materialName+" (Instance)")
						{
							material.SetTexture("_MainTex", renderTexture);
						}
					}
				}
			}
		}
	}
	
	void OnDestroy()
	{
		DestroyImmediate(renderTexture);
	}
	
}
