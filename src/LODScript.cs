using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//the code in this class disables base on distance to save memory and render time 

/// <summary>
/// LOD script. to use, attach this to your object, and place the objects you want to use in LOD in the model 
/// section in the inspector. set the distance in the array accordingly. we recommend making the smaller numbers 
/// closer to zero.
/// </summary>
[AddComponentMenu("Scripts/LD/LOD Script")]
public class LODScript : MonoBehaviour
{
    private const float UPDATE_INTERVAL = 1.0f;
    private const float FADE_TIME = 2.0f;
    
    public float[] Distances;
	public float ColliderDistance = 40;
    public GameObject[] Models;		// ALERT!! these are the models, not prefabs NOT prefabs!!! 
    public Collider[] colliders;	// if the colliders are null something happend.  

    private int mCurrentLOD = -1;
	private float mNextUpdate= 0;
	private bool mIsFading = false;
	private List<Material[]> cleanup;
	private float updateInverval = UPDATE_INTERVAL;
	private	Camera cachedCamera;
	
    public bool isFading
    {
        get
        {
            return mIsFading;
        }
        set
        {
            mIsFading = value;
        }
    }

    private void OnBecameVisible()
    {
       enabled = true; 
    }

    private void OnBecameInvisible()
    {
        enabled = false;
    }
	
	
    void Awake()
    {

        if (Models != null)
        {
            for (int i = 0; i < Models.Length; ++i)
            {
                if (null != Models[i])
                {
                    // All levels start inactive; mCurrentLOD of -1 means none is shown yet.
                    Models[i].SetActiveRecursively(false);
                }
            }
        }
        mCurrentLOD = -1;
        cleanup = new List<Material[]>();
        AllScripts.Add(this);
        colliders = gameObject.GetComponentsInChildren<Collider>(true);	//if we pass in true, then it will also return disabled items.

        // Any mesh collider is also a collider, so this second lookup finds nothing the first one
        // missed.
        if (colliders.Length == 0)
           colliders = gameObject.GetComponentsInChildren<MeshCollider>(true);
    }
    void OnEnable()
    {
    }

    void OnDestroy()
    {
		if (mIsFading)
		{
			StopAllCoroutines();
		}
		
		Models = null;
		
		CleanupMaterials();
		
		Renderer[] renderers = gameObject.GetComponentsInChildren<Renderer>(true);
		foreach (Renderer r in renderers)
		{
			foreach (Material material in r.materials)
			{
				// Renderer.materials makes instance copies, so every instance is destroyed here to
				// free them.
				DestroyImmediate(material, true);
			}
		}
		
        
        AllScripts.Remove(this);
    }

    public void Pause()
    {

        if (mIsFading)
        {
            StopAllCoroutines();
        }

        if (mCurrentLOD != -1)
        {
            // Models is used without a null check, so Pause after OnDestroy throws.
            if (null != Models[mCurrentLOD])
            {
               Models[mCurrentLOD].SetActiveRecursively(false);
            }
        }

        enabled = false;
    }

    public void Resume()
    {
			//if the index is in LOD
			if (mCurrentLOD != -1)
			{
				if (null != Models[mCurrentLOD])
				{
					//make the objects at the given lod index active
					Models[mCurrentLOD].SetActiveRecursively( true );
				}
			}
		
			enabled = true;
    }


    void LateUpdate()
    {        
		  frameDone = false;
    }

    public static bool enableDistanceCheck = true;
    public static bool useLOD = true;



    static Shader replacementShader = null;

	private void CleanupMaterials()
	{
		if (cleanup == null)
			return;
        
		foreach(Material[] materials in cleanup)
		{
			for (int i = 0; i < materials.Length; i++)
            {
                DestroyImmediate(materials[i], true);
            }
		}
        
        cleanup.Clear();
	}

    private void SetLOD(int lod)
    {
		if (Models != null)
		{	
			for (int i = 0; i < Models.Length; ++i)
			{
				if (null != Models[i])
				{
					//only the model at the LOD level stays active
					Models[i].SetActiveRecursively(i == lod);
				}
			}
		}
		
		mCurrentLOD = lod;

    }

    /// <summary>
    /// Maps higher quality levels to lower cutoff indices: levels 4 to 5 give 0, 2 to 3 give 1, and
    /// anything else gives 2.
    /// </summary>
    private int GetQualitySettingsCutoffLOD()
    {
        switch (QualitySettings.GetQualityLevel())
        {
            case 4:
            case 5:
                return 0;

            case 2:
            case 3:
                return 1;

            case 0:
            case 1:
                return 2;
        }

        return 2;
    }

    /// <summary>
    /// Fade out the old LOD and fade in the new one
    /// </summary>
    /// <param name="lod">an integer referencing an index in the object's model array</param>
    /// <returns>Waits frames</returns>
    private IEnumerator FadeLOD(int lod)
    {
        if (replacementShader == null)
        {
            replacementShader = Shader.Find("Transparent/Diffuse");
        }

        mIsFading = true;

        // mCurrentLOD must be a valid index here; a value of -1 throws on the index below.
        if (null != Models[lod])
        {
            Models[lod].SetActiveRecursively(true);
        }

        Renderer[] oldLODRenderers = null;

		if (null != Models[ mCurrentLOD  ])
        {
			oldLODRenderers = Models[ mCurrentLOD  ].GetComponentsInChildren<Renderer>();
		}
		
		var oldLODMaterials = new Dictionary<Renderer, Material[]>();
        if (oldLODRenderers != null)
        {
            foreach (Renderer r in oldLODRenderers)
            {
                // Caches the shared materials so the originals come back after the fade, since the
                // shader swap acts on instance copies.
                oldLODMaterials[r] = r.sharedMaterials; //cache the materials of the renderer
                for (int i = 0; i < r.materials.Length; i++)
                {
					r.materials[ i ].shader = replacementShader;//converting the shader
                }
                // The instance copies are kept in cleanup, to be destroyed in CleanupMaterials or
                // OnDestroy.
                cleanup.Add(r.materials);
            }
        }
        
		var timeLeft = FADE_TIME;
        
		while (timeLeft > 0)
        {
            if (oldLODRenderers != null)
            {
                foreach (Renderer r in oldLODRenderers)
                {
                    foreach (Material m in r.materials)
                    {
                        Color c = m.color;
                        // Alpha goes from 1 to 0 over FADE_TIME, e.g. 0.5 after 1 s of the 2 s
                        // fade.
                        var alpha = Mathf.Lerp(1.0f, 0.0f, (FADE_TIME - timeLeft) / FADE_TIME);
                        c.a = alpha;
						m.color = c;
                    }
                }
            }

            yield return null;

            timeLeft -= Time.deltaTime;
        }

		//reset the materials and Shaders
        if (oldLODRenderers != null)
        {
            foreach (Renderer r in oldLODRenderers)
            {
                r.materials = oldLODMaterials[r];
            }
        }
		
        // disable the object containing old renderers
        if (null != Models[mCurrentLOD])
        {
            Models[mCurrentLOD].SetActiveRecursively(false);
        }

        // Updated only after the old model is disabled, so Pause during a fade turns off the old
        // model.
        mCurrentLOD = lod;
		
		if (oldLODMaterials != null)
		{
			oldLODMaterials.Clear();
		}
		
        mIsFading = false;
    }
	
	
    // -------------------------------------------------------------------------------------------------------------------
    #region Distance Check Handling 
	private static Vector3 oldPos = Vector3.zero;
    private static bool frameDone = false;
    private static float playerMoved = 0;
	public static List<LODScript> AllScripts = new List<LODScript>();
	
    #endregion
    
}
