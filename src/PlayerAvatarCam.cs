/*
 * Drives the portrait camera that renders the player's avatar into a single static 218x156
 * RenderTexture shown by the "ProfileRenderTexture" UI widget. Start configures the camera for a
 * transparent clear and targets the shared texture. Update re-enables the camera when the
 * grandparent object changes and, once per lifetime, restores the cached position, records the
 * rotation, subscribes to "LDAnimationEvent" and hands the texture to the widget. The event
 * handler moves the camera onto the head bone during an interaction and back afterwards.
 * OnRenderImage masks each frame into the texture, and USPlayerAvatarManager writes pixelRect from
 * the UI region.
 */
using UnityEngine;

public class PlayerAvatarCam : MonoBehaviour
{

	Vector3 cameraLocalPos;
	Shader portraitShader;

	/// <summary>
	/// Set once the widget has received the texture and the event listener is registered; until
	/// then Update retries every frame.
	/// </summary>
	bool mAdjusted = false;
	Quaternion mOriginalLocalRot;
	Transform mOriginalParent;
	public Material mat;
	Texture2D MaskTexture;
	public Vector3 origLocalPosition { get { return this.cameraLocalPos; } }

	public Quaternion origLocalRotation { get { return this.mOriginalLocalRot; } }

	GameObject mParent;

	UIRenderTexture _mUIRenderTexture;
	UIRenderTexture mUIRenderTexture
	{
		get {
			if (_mUIRenderTexture == null) {
				_mUIRenderTexture = UIManager.Instance.root.FindWidget("ProfileRenderTexture") as UIRenderTexture;
			}
			return _mUIRenderTexture;
		}
	}
	

	/// <summary>
	/// Static, so every instance of this component renders into the same texture, and only the
	/// first Start creates it.
	/// </summary>
	static RenderTexture mRenderTexture;
	
	// access pixel values of the render texture through the following property
	public static RenderTexture RenderTexture {
		get {
			return mRenderTexture;		
		}
		set {
			mRenderTexture = value;
		}
	}
	
	//pixel coordinates of current camera view screen
    public Rect pixelRect { get; set; }

	/// <summary>
	/// True when transitioning to off screen
	/// </summary>
	bool mIsGoingOffScreen = false;
	public bool IsGoingOffScreen { 
		get { return mIsGoingOffScreen; }
		set { mIsGoingOffScreen = value; }
	}

	bool mInteractionInProgress = false;
	bool mIsAvatarOnScreen = true;

	public bool IsAvatarOnScreen {
		get { return mIsAvatarOnScreen; }
	} 
	
	void Start()
	{	
		// Cache local position for repositioning after interactions
		cameraLocalPos = this.transform.localPosition;

        if( portraitShader == null )
        {
            portraitShader = Shader.Find("AmazingWorld/Forward Rim Portrait Opague Override");
        }

		this.GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
		// Clearing to alpha zero leaves the area outside the avatar transparent in the UI.
		this.GetComponent<Camera>().backgroundColor = new Color(0.0f,0.0f,0.0f,0.0f);
		this.GetComponent<Camera>().depth = 1;
		
		MaskTexture = DownloadManager.LoadFromResources("AWResources/Profile_Player_Mask") as Texture2D;
			
		if( mRenderTexture == null ) {
			mRenderTexture = new RenderTexture( 218, 156, 32 );
			mRenderTexture.name = "PlayerAvatarCamTex";
		}
		
		
		GetComponent<Camera>().targetTexture = mRenderTexture;

		// The grandparent is cached so Update can detect a reparent and re-enable the camera.
		if(this.transform.parent != null && this.transform.parent.parent != null ) {
			mParent = this.transform.parent.parent.gameObject;
		}

	}
	
	void Update()
	{
        if (this.transform.parent != null && this.transform.parent.parent != null)
		{
			if(mParent != this.transform.parent.parent.gameObject) {
				mParent = this.transform.parent.parent.gameObject;
				EnableCamera(true);
			}


        }

        // Everything below runs once, only after the camera has a parent and the widget has been
        // found.
        if (mAdjusted || this.transform.parent == null)
        {
            return;
        }

        this.transform.localPosition = cameraLocalPos;
        // This rotation is what the end of an interaction restores.
        mOriginalLocalRot = this.transform.localRotation;
		

		if (mUIRenderTexture != null)
        {
            // The listener is added only here, so a camera that never finds its widget never
            // reacts to interaction events.
            NotificationService<bool>.AddListener("LDAnimationEvent", LDAnimationEventHandler);
			mUIRenderTexture.texture = mRenderTexture;
            mAdjusted = true;
        }
    }
	
	void OnDestroy()
	{
		NotificationService<bool>.RemoveListener("LDAnimationEvent", LDAnimationEventHandler);
		// If the object is destroyed during an interaction, the mounted flag on LDScriptManager is
		// cleared here because the end event will not reach this component.
		if( mInteractionInProgress )
		{
			LDScriptManager.Instance.playerMounted = false;
		}

		if( null != this.mat ) {
			GameObject.DestroyImmediate(this.mat, true);
		}
	}
	
	/*	Event Handler for LD Animations 
	 * 	focused on camera parenting for seamless transition
	*/
	public void LDAnimationEventHandler(bool eventStarted)
	{
		if (eventStarted)
		{
			mInteractionInProgress = true;
			// The pre-interaction parent is kept so the end event can restore it; position and
			// rotation come from the cached values.
			mOriginalParent = this.transform.parent;

            // The camera is attached to the "BONChead" transform with a fixed offset and angle, so
            // it follows the head during the animation.
            this.transform.parent = AvatarManager.FindTransformInChildren(this.transform.parent, "BONChead");
            this.transform.localPosition = new Vector3(-0.137f, -1.1f, 0f);
            this.transform.localRotation = Quaternion.Euler(270f,90f,0f);
		}
		else
		{
			mInteractionInProgress = false;
	
			if (mOriginalParent != null)
				this.transform.parent = mOriginalParent;
			
			this.transform.localPosition = cameraLocalPos;
			this.transform.localRotation = mOriginalLocalRot;
		}
	}
	
	public void EnableCamera( bool isEnable )
	{		
		mIsAvatarOnScreen = isEnable;
		
		if( GetComponent<Camera>() != null )
		{
			GetComponent<Camera>().enabled = mIsAvatarOnScreen;
			// The OffScreen layer bit is removed from the culling mask on every call, whether
			// enabling or disabling. For layer n, the bit removed is 1 << n.
			GetComponent<Camera>().cullingMask &= ~(1 << RaycastLayer.OffScreen);
	
		}
		else
		{
			Debugger.LogError("Missing camera component.");
		}
	}

	void OnRenderImage( RenderTexture source, RenderTexture destination ) {
		// The mask material is created lazily on the first rendered frame, and OnDestroy destroys
		// it.
		if( null == mat ) {
			mat = new Material(Shader.Find("Portrait Mask"));
			mat.SetTexture("_Mask", MaskTexture);
		}
		mat.SetTexture("_MainTex", source);
		// The masked image is written into the shared texture rather than into destination.
		Graphics.Blit(source, mRenderTexture, mat);
	}
}
