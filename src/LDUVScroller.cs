/*
 * Scrolls the texture offsets of one material on this renderer. Start reads the starting offsets.
 * DoUpdate runs on each "FrameUpdate10" notification while the object is visible, adding speed
 * times frame time to each offset and writing them back.
 */
using System;
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD UV Scroller")]
public class LDUVScroller : LDScript
{
	public bool isEnabled;
	public float speedTexX;
	public float speedTexY = 0.1f;
	public float speedBumpX;
	public float speedBumpY = 0.1f;
	
	// Material (of the renderer) to texture scroll - defaults to the first material i.e. [0]
	public int materialIndex;
    private float mainTexOffsetX;
    private float mainTexOffsetY;
    private float bumpMapOffsetX;
    private float bumpMapOffsetY;
    private Material mat;
    private bool offsetBumpMaps;

    // Use this for initialization
    void Start()
    {
        if (GetComponent<Renderer>() != null)
        {
            // An out-of-range index logs an error and leaves mat null, so DoUpdate never changes
            // anything.
            if (materialIndex >= GetComponent<Renderer>().materials.Length)
            {
				Debugger.LogError("LDUVScroller - Material index out of range ("+materialIndex+"/"+GetComponent<Renderer>().materials.Length+").");
				return;
            }
            // Uses the shared material, so scrolling affects every renderer that shares it.
            mat = GetComponent<Renderer>().sharedMaterials[materialIndex];
            Vector2 vOffset = mat.GetTextureOffset("_MainTex");
            mainTexOffsetX = vOffset.x;
            mainTexOffsetY = vOffset.y;

            // Bump-map offsets are written only when the material has a _BumpMap property.
            if (mat.HasProperty("_BumpMap"))
            {
                offsetBumpMaps = true;
                vOffset = mat.GetTextureOffset("_BumpMap");
                bumpMapOffsetX = vOffset.x;
                bumpMapOffsetY = vOffset.y;
            }
        }
    }

    public override void StartScript()
    {
    }
	private void OnBecameInvisible()
	{
		NotificationService<float>.RemoveListener("FrameUpdate10", DoUpdate);
	}
	private void OnBecameVisible()
	{
		// The subscription follows visibility, not StartScript, so scrolling can begin before the
		// script starts.
		NotificationService<float>.AddListener("FrameUpdate10", DoUpdate);
	}
    public override void EndScript()
    {
		NotificationService<float>.RemoveListener("FrameUpdate10", DoUpdate);
        goToNextScript();
    }
	
	
	private void OnDestroy()
	{
		NotificationService<float>.RemoveListener("FrameUpdate10", DoUpdate);
		CleanupMaterials();
	}
	
	public void DoUpdate(float tm)
    {
		try {
	        if (GetComponent<Renderer>() != null && mat != null)
	        {
	            // The offsets add up without bound. Example: with speedTexY 0.1 and a frame time
	            // of 0.02 seconds, each call moves Y by 0.002.
	            mainTexOffsetX += Time.deltaTime * speedTexX;
	            mainTexOffsetY += Time.deltaTime * speedTexY;
	            bumpMapOffsetX += Time.deltaTime * speedBumpX;
	            bumpMapOffsetY += Time.deltaTime * speedBumpY;
	            mat.SetTextureOffset("_MainTex", new Vector2(mainTexOffsetX, mainTexOffsetY));
	            if (offsetBumpMaps)
	            {
		            mat.SetTextureOffset("_BumpMap", new Vector2(bumpMapOffsetX, bumpMapOffsetY));
	            }
	        }
		} catch (System.Exception) {
			// An exception unsubscribes the handler until the object becomes visible again.
			NotificationService<float>.RemoveListener("FrameUpdate10", DoUpdate);
		}
    }
}
