/*
 * Plays a scripted camera move when the player enters the trigger, keying position, rotation and
 * field of view on splines built from the inspector arrays. OnTriggerEnter only sets mStage to 1.
 * LateUpdate then activates the camera, samples the splines while mStage is 2, and drops back to 0
 * when the longest spline ends, after which StopCinematics hands control back. mIsAnimating blocks
 * re-triggering until that hand-back.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Misc/Cinematic Camera Trigger")]
public class CinematicCameraTrigger : MonoBehaviour 
{
	public enum AnimationType 
	{
		 Floor, Linear, Spline 
	};
	
	private int mStage = 0;
	private float mStart;

	private SplineV mCamPos = new SplineV();
	private SplineQ mCamRot = new SplineQ();
	private SplineF mCamFov = new SplineF();
	
	private PlayerControllerCamera mCamera = new PlayerControllerCamera();
	
	private bool mIsAnimating = false;
	
	private AnimationType mType = AnimationType.Spline;
	
	public float[] mTimeIntervals = new float[0];
	public Vector3[] mPositions = new Vector3[0];
	public Quaternion[] mRotations = new Quaternion[0];
	public float[] mFOVs = new float[0];
	
	void OnEnable()
	{
		AddSplineKeys();
	}
	
	/// <summary>
	/// mPositions, mRotations and mFOVs need at least as many entries as mTimeIntervals, because
	/// all are indexed up to its length.
	/// </summary>
	private void AddSplineKeys()
	{		
		for( int i = 0; i < mTimeIntervals.Length; i++)
		{
			mCamPos.AddKey(mTimeIntervals[i], mPositions[i]);
			mCamRot.AddKey(mTimeIntervals[i], mRotations[i]);
			mCamFov.AddKey(mTimeIntervals[i], mFOVs[i]);
		}		
	}
	
	void OnTriggerEnter(Collider obj)
	{		
		if(obj.gameObject == PlayerController.Instance.gameObject && mIsAnimating == false)
		{
			mStage = 1;
			mIsAnimating = true;
		}
	}
	
	private float LateUpdate() 
	{
		if(mStage == 0)
		{
			// Stage 0 is the resting state; the camera is deactivated only once, when a running
			// sequence ends.
			if(mIsAnimating)
				StopCinematics();
			return -1;
		}
		// Stage 1 lasts one frame: it starts the clock and activates the camera, then falls
		// through so that stage 2 samples at t = 0 in the same frame.
		if(mStage == 1)
		{
			mStart = Time.time;
			mCamera.fov = mCamFov.Sample(0,false);
			CameraController.Instance.Activate(mCamera, 1f);
			mStage = 2;
		}
		
		if(mStage == 2)
		{
			float t = Time.time - mStart;
			mCamera.transform.position = mCamPos.Sample(t, (SplineV.SampleType)mType);
			mCamera.transform.rotation = mCamRot.Sample(t, (SplineQ.SampleType)mType);
			mCamera.fov = mCamFov.Sample(t, (SplineF.SampleType)mType);
			
			// Spline keys are local to the grandparent transform, and these lines map them into
			// world space.
			mCamera.transform.position = gameObject.transform.parent.parent.position + gameObject.transform.parent.parent.rotation * mCamera.transform.position;
			mCamera.transform.rotation = gameObject.transform.parent.parent.rotation * mCamera.transform.rotation;
			
			float dur = Mathf.Max(mCamPos.length, mCamRot.length);
			dur = Mathf.Max(dur, mCamFov.length);
			if(t > dur)
				mStage = 0;
			return 0;
		}
		return 0.1f;
	}
	
	private void StopCinematics()
	{
		mStage = 0;
		
		CameraController.Instance.Deactivate(mCamera);
			
		// The player is turned to the spline rotation only if the camera active after deactivation
		// is a CameraScript.
		if(PlayerController.Instance != null && CameraController.Instance.activeCamera is CameraScript)
		{
			float t = Time.time - mStart;
			PlayerController.Instance.gameObject.transform.rotation = mCamRot.Sample(t, (SplineQ.SampleType)mType);	
		}
		
		mIsAnimating = false;
	}
}
