/*
 * Turns this object to face the camera when the player idles facing away from it, and back on any
 * input. LateUpdate waits delayOnTurn seconds after the last Reset, or skips the wait after
 * StartIdling, then eases toward the target angle each frame.
 */
using UnityEngine;

[AddComponentMenu("Scripts/Cameras/Spin On Idle")]
public class FaceCameraOnIdle : MonoBehaviour
{
	public float			delayOnTurn = 15;
	public static bool		allowTurning = true;

	private float			mLastTime;
	private Quaternion		mLastRot;
	private float			mTargetAngle;
	private bool			mImmediate = false;

	public bool selfDestructOnReset = false;
	public static bool zoomIn = false;
	public void Reset ()
	{
		mLastTime = Time.time;
		mLastRot = gameObject.transform.parent.rotation;
		mTargetAngle = 0f;
		zoomIn = false;
		mImmediate = false;
	}

	public void StartIdling ()
	{
		mImmediate = true;
	}
	
	public void Start ()
	{	
		Reset ();
	}
	
	public void LateUpdate ()
	{
		if (gameObject.transform.parent == null) {
			return;
		}

		if (PlayerController.isPaused || PlayerController.ignoreInput) {
			return;
		}
		
		if (!allowTurning || Input.anyKey || TaskController.Instance.IsPlayerCompletingTask()) {
			// Reset clears the target angle, so the slerp below returns the object to its parent's
			// rotation.
			Reset ();
		}
		else
		if (mImmediate || (delayOnTurn + mLastTime < Time.time)) {
			float dot = Quaternion.Dot (mLastRot, gameObject.transform.parent.rotation);

			Vector3 v1 = -(CameraManager.Instance.activeCamera.transform.rotation * Vector3.forward);
            Vector3 v2 = gameObject.transform.parent.rotation * Vector3.forward;
			
			v1.y = 0;
			v2.y = 0;
			
			v1.Normalize();
			v2.Normalize();
	
			dot = Vector3.Dot(v1, v2);

			// Flattened to the ground plane, a dot below -0.9 means the parent faces within about
			// 26 degrees of the camera's view direction.
			if ( dot < - .9f) {
				mTargetAngle = 180f;
				zoomIn = true;
			} else {
				Reset ();
			}
		}
		
		gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, gameObject.transform.parent.rotation * Quaternion.Euler (0, mTargetAngle, 0), Time.deltaTime * 5f);
	}
}
