/*
 * Plays a sprite-sheet animation by moving the main texture's offset and scale over a grid of
 * frames. It listens to the "FrameUpdate" notification only while the renderer is visible. It
 * stops listening when the object is hidden, ended or destroyed, or when an update throws. Frames
 * change only while activated is true and playMovie is false.
 */
using UnityEngine;

[AddComponentMenu("Scripts/LD/LD Animate Texture")]
public class LDAnimateTexture : LDScript
{
	public int mUVAnimationTileX = 2; //Here you can place the number of columns of your sheet. 
    public int mUVAnimationTileY = 3; //Here you can place the number of rows of your sheet. 
    public int mFramesPerSecond = 1;  //Here you can set the speed of the animation.  
	
	public bool activated = false;
	public bool playMovie = false;
	
    private Vector2 mOffset;
    private Vector2 mSize;
    private float mIndex = 0;
    private int mUIndex = 0;
    private int mVIndex = 0;

	void OnDestroy()
	{
		activated = false;
		playMovie = false;
		NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
		CleanupMaterials();
	}

	private void DoUpdate(float f)
	{
		try
		{
			// playMovie suppresses frame stepping even while activated.
			if(activated && !playMovie)
				CalculateSizeAndOffset();
		}
		catch(System.Exception)
		{
			// Any exception unsubscribes this handler, so a broken renderer stops further updates
			// until the object becomes visible again.
			NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
		}
	}
	
	public override void StartScript()
    {		
        // Only sets the flag; frames start on the next FrameUpdate received while visible.
        activated = true;
	}

    public override void EndScript()
    {
        activated = false;
		NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
		goToNextScript();
	}

    /// <summary>
    /// Example with 2 columns, 3 rows and 1 frame per second at time 7.4: index 7.4 % 6 = 1.4,
    /// column 1, row 0, size (0.5, 0.333), offset (0.5, 0.667). Rows count down from the top
    /// because V is measured from the bottom.
    /// </summary>
    void CalculateSizeAndOffset()
    {
        mIndex = Time.time * mFramesPerSecond;
        mIndex = mIndex % (mUVAnimationTileX * mUVAnimationTileY);
 
        mSize = new Vector2(1.0f / mUVAnimationTileX, 1.0f / mUVAnimationTileY);
 
        mUIndex = (int)mIndex % mUVAnimationTileX;
        mVIndex = (int)mIndex / mUVAnimationTileX;
 
        mOffset = new Vector2(mUIndex * mSize.x, 1.0f - mSize.y - mVIndex * mSize.y);

		// Accessing Renderer.material gives this renderer its own material instance, so other
		// objects sharing the material are unaffected.
		GetComponent<Renderer>().material.SetTextureOffset("_MainTex", mOffset);
		GetComponent<Renderer>().material.SetTextureScale("_MainTex", mSize);
    }

    void OnBecameInvisible()
    {
        NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
    }

    void OnBecameVisible()
    {
        // Subscribing only while visible avoids per-frame work for objects that cannot be seen.
        NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
    }
}
