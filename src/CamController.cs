/*
 * Switches the active intro camera, either at once or by moving the previous camera onto the new
 * one's pose over one second. mPreviousCam is static, so all instances share it as the last
 * activated camera. ActivateCameraObj either swaps enabled cameras and audio listeners directly,
 * or, when smooth, records a start pose that Update interpolates before handing over. doneCamera
 * fires after each completed switch.
 */
using UnityEngine;

public class CamController : LDScript {
	public delegate void DoneCamera();
	
    public bool smooth;
	public string cameraName;
	
	public DoneCamera doneCamera;

    private static Camera mAvatarSelectCam;
    private static Camera mAvatarPlaneCam;
    public static Camera GetAvatarSelectCamera() { return mAvatarSelectCam; }
    public static Camera GetAvatarPlaneCamera() { return mAvatarPlaneCam; }

    private static Camera mPreviousCam = null;
    public static Camera GetCurrentCamera() { return mPreviousCam; }

    private float timeLength = 1.0f;
    private float currentTime = 0.0f;
    private Camera mInitial;
    private Camera mFinal;
    private Quaternion mInitialRot = Quaternion.identity;
    private float mInitialFOV;
    private Vector3 mInitialPos = Vector3.zero;

    /// <summary>
    /// Static, so once any instance with devFlag set has awoken, later StartScript calls on every
    /// instance skip the first-call early return.
    /// </summary>
    private static bool mDevFlag = false;
    public bool devFlag;
    private bool first = true;
    
    void Awake()
    {
        if (!mDevFlag && devFlag)
        {
            mDevFlag = true;
        }
    }


    public void ActivateCamera(string cameraName)
    {
        // While the intro is being skipped, only "Main Camera" can be activated by name; other
        // names are ignored.
        if ( (IntroObjectController.Instance != null) && IntroObjectController.Instance.isSkipping && cameraName != "Main Camera" )
        {
            return;
        }

    	GameObject cam = GameObject.Find(cameraName);
    	if (cam != null && cam.GetComponent<Camera>() != null)
    	{
            ActivateCameraObj(cam.GetComponent<Camera>());
    	}
    }

    public void ActivateCameraObj(Camera cam)
    {
        // Smooth mode switches nothing here. It copies the previous camera's position, rotation
        // and field of view and resets currentTime, and Update does the move. With no previous
        // camera, nothing is set up and no switch happens.
        if ( smooth )
    	{
            if(cam != null) {
                DisableArrow( cam, false );
            }
    		if (mPreviousCam != null)
    		{
    			mInitial = mPreviousCam;
    			mFinal = cam;
                mInitialPos = new Vector3(mInitial.transform.position.x, mInitial.transform.position.y, mInitial.transform.position.z);
                mInitialRot = new Quaternion( mInitial.transform.rotation.x, mInitial.transform.rotation.y, mInitial.transform.rotation.z, mInitial.transform.rotation.w) ;
                mInitialFOV = mInitial.fov;
    			currentTime = 0.0f;
    		}
    	}
    	else if (cam != null)
    	{
            DisableArrow(cam, false);
            if (mPreviousCam != null)
            {
                // Keeps a single camera and listener enabled: the previous ones are turned off
                // first, and a listener is added if the new camera lacks one.
                mPreviousCam.enabled = false;
                if (mPreviousCam.GetComponent<AudioListener>() != null)
                {
                    mPreviousCam.GetComponent<AudioListener>().enabled = false; 
                }
            }
    		cam.enabled = true;
    		if (cam.GetComponent<AudioListener>() == null)
    		{
    			cam.gameObject.AddComponent<AudioListener>();
    		}
    		else 
    		{
    			cam.GetComponent<AudioListener>().enabled = true;
    		}
    		
    		mPreviousCam = cam;
    		
    		if (doneCamera != null)
    		{
    			doneCamera();
    		}
    	}
    }

    /// <summary>
    /// The intro arrow is hidden for cameras without a CameraController, or whenever force is set,
    /// and shown otherwise.
    /// </summary>
    private void DisableArrow(Camera cam, bool force)
    {
        if (cam.gameObject.GetComponent<CameraController>() == null || force)
        {
            IntroArrow arrow = (IntroArrow)FindObjectOfType(typeof(IntroArrow));
            if (arrow != null)
            {
                arrow.MakeInvisible();
            }
        }
        else
        {
            IntroArrow arrow = (IntroArrow)FindObjectOfType(typeof(IntroArrow));
            if (arrow != null)
            {
                arrow.MakeVisible();
            }
        }
    }
	
	void OnEnable()
    {
        if (scriptName == "Script Name")
        {
            StartScript();
        }
    }
   
	void Update() {
 
		if (mInitial != null)
		{
			// currentTime runs from 0 to 1 over timeLength seconds; with 0.25-second frames the
			// target pose is reached on the fourth frame. The previous camera itself is moved, so
			// it sits at the target's pose when disabled.
			currentTime += Time.deltaTime / timeLength;
			float lerpStep = Mathf.Clamp01(currentTime);
			mInitial.transform.position = Vector3.Slerp(mInitialPos, mFinal.transform.position, lerpStep);
			mInitial.transform.rotation = Quaternion.Slerp(mInitialRot, mFinal.transform.rotation, lerpStep);
			mInitial.fov = Mathf.Lerp(mInitialFOV, mFinal.fov, lerpStep);
			
			if (lerpStep >= 1.0f)
			{
				mInitial.enabled = false;
				if (mInitial.GetComponent<AudioListener>() != null)
				{
					mInitial.GetComponent<AudioListener>().enabled = false; 
				}
				mFinal.enabled = true;
				if (mFinal.GetComponent<AudioListener>() == null)
				{
					mFinal.gameObject.AddComponent<AudioListener>();
				}
				else 
				{
					mFinal.GetComponent<AudioListener>().enabled = true;
				}
				
				mPreviousCam = mFinal;
				
                mInitial = null;
                mFinal = null;
                currentTime = 0.0f;
                
                mInitialPos = Vector3.zero;
				
				if (doneCamera != null)
				{
					doneCamera();
				}
			}
		}
    }

    public override void StartScript()
    {
        if (!string.IsNullOrEmpty(cameraName))
        {
            ActivateCamera(cameraName);
        }

        if (mAvatarSelectCam == null && GameObject.Find("SnapshotCamera") != null)
        {
            mAvatarSelectCam = GameObject.Find("SnapshotCamera").GetComponent<Camera>();
            mAvatarSelectCam.enabled = true;
            // Clears the Avatar layer's bit in the snapshot camera's culling mask so that camera
            // no longer renders that layer.
            mAvatarSelectCam.cullingMask &= ~(1 << RaycastLayer.Avatar);
            mAvatarSelectCam.enabled = false;
        }
        
        if( mAvatarPlaneCam == null && GameObject.Find("CharacterCamera") != null ) {
            mAvatarPlaneCam = GameObject.Find( "CharacterCamera" ).GetComponent<Camera>();
        }
        
        // On each instance, the first call only activates cameraName and caches the shared
        // cameras, unless the static dev flag is set.
        if( first && !mDevFlag ) {
            first = false;
            return;
        }
        
        if (gameObject.GetComponent<Camera>() != null)
        {
            if (GetComponent<Camera>() != null)
            {
                ActivateCameraObj(GetComponent<Camera>());
            }
            else
            {
                ActivateCamera(name);
            }
        }
    }
    
    public override void EndScript()
    {
        goToNextScript();
    }
}
