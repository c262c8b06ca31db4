/*
 * Turns the player to face this object and later turns them back. StartScript locks input and
 * camera rotation and records the player's rotation, forward direction and level offset to this
 * object, then subscribes DoUpdate. DoUpdate slerps the player toward the offset until within 1
 * degree, then runs the next script and starts ExtendDuration, which calls EndScript later.
 * EndScript either enters the extended phase or sets mRotateBack, after which DoUpdate slerps back
 * at a quarter of the rate. It then waits 0.2 seconds before LDScriptManager gives controls back.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Scripts/LD/LD Rotate Player")]
public class LDRotatePlayer : LDScript
{
    private bool mEnabled;
    private Quaternion mOrigRotation;
    private Vector3 mDistance;
    private Vector3 mOrigForward;
    private Quaternion mRotationTo;
    private float mAngle;

    private bool mInExtendedTime;
    private bool mRotateBack;

    private bool mRestored;

    public float rotationSpeed = 0.1f;
	
	private bool playerDisabled;

    private float extendEndTime = 0.5f;

    private Quaternion mZeroQuaternion = new Quaternion(0f,0f,0f,0f);

    public override void StartScript()
    {
		mEnabled = true;
        // Remove then add keeps one subscription if StartScript is called again.
        NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
        NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
		LDScriptManager.Instance.playerInteracting = true;
		playerDisabled = true;

        PlayerController.ignoreInput = true; // make sure they cannot move (causes issues with scripts)

        PlayerControllerCamera[] cameras = FindObjectsOfType(typeof(PlayerControllerCamera)) as PlayerControllerCamera[];
        foreach (PlayerControllerCamera camera in cameras)
        {
            camera.lockPlayerRotation = true;
        }

        if (PlayerController.Instance != null)
        {
            mOrigRotation = PlayerController.Instance.rotation;
            mOrigForward = PlayerController.Instance.transform.forward;

            mDistance = transform.position - PlayerController.Instance.transform.position;
            // Zeroing y makes the turn only about the vertical axis.
            mDistance.y = 0;
        }
    }

    public override void EndScript()
    {
        // Clearing mEnabled stops the turn toward the object even if it is not yet within 1
        // degree.
        mEnabled = false;

        // With an extended end time and a duration, the first EndScript only enters the extended
        // phase; the second, usually from ExtendDuration, starts the turn back.
        if (extendEndTime > 0)
        {
            // With a nonzero duration the script was started through StartScriptWithDuration, so
            // EndScript arrives twice, once from that timer and once from ExtendDuration; the
            // first call sets mInExtendedTime and the second starts the turn back. With duration
            // zero only the ExtendDuration call comes, so it turns back at once.
            if (mInExtendedTime || duration <= 0)
            {
                mRotateBack = true;
                NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
                NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
            }
            else if (!mInExtendedTime)
                mInExtendedTime = true;
        }
        else
        {
            PlayerController.ignoreInput = false;
            goToNextScript();
        }
    }

    void OnBecameInvisible()
    {
        // An off-screen object still keeps its listener while a turn is in progress, so the turn
        // finishes.
        if (!mEnabled && !mRotateBack)
            NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
    }

    void OnBecameVisible()
    {
        NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);

        NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
    }

    void DoUpdate(float tm)
    {
        try
        {
            if (mEnabled)
            {
                if (PlayerController.Instance != null)
                {
                    // The animation child's local rotation is set to mZeroQuaternion on every
                    // frame, so only the player root is turned.
                    PlayerController.Instance.AnimationGameObject.transform.localRotation = mZeroQuaternion;

                    mRotationTo = Quaternion.LookRotation(mDistance);
                    // The turn ends once the forward direction is within 1 degree of the offset.
                    mAngle = Vector3.Angle(mDistance, PlayerController.Instance.transform.forward);

                    if (mAngle >= 1)
                        PlayerController.Instance.rotation = Quaternion.Slerp(PlayerController.Instance.rotation, mRotationTo, Time.deltaTime * rotationSpeed);
                    else
                    {
                        if (extendEndTime > 0)
                        {
                            // The next script starts now while input stays locked; ExtendDuration
                            // calls EndScript after extendEndTime plus duration seconds.
                            goToNextScript();
                            StartCoroutine(ExtendDuration(this, extendEndTime + duration));
                            mEnabled = false;
                        }
                        else
                            EndScript();
                    }
                }
                else
                {
                    // Without a player there is nothing to turn, so the extended phase starts
                    // straight away.
                    if (extendEndTime > 0)
                    {
                        goToNextScript();
                        StartCoroutine(ExtendDuration(this,extendEndTime+duration));
                        mEnabled = false;
                    }
                    else
                        EndScript();
                }
            }
            if (mRotateBack)
            {
                if (PlayerController.Instance != null)
                {
                    mAngle = Vector3.Angle(mOrigForward, PlayerController.Instance.transform.forward);
                    if (mAngle >= 1)
                    {
                        // Input is locked again in case something released it during the extended
                        // phase.
                        if (PlayerController.ignoreInput == false)
                        {
                            PlayerController.ignoreInput = true;
                        }
                        // The turn back uses a quarter of the forward rate.
                        PlayerController.Instance.rotation = Quaternion.Slerp(PlayerController.Instance.rotation, mOrigRotation, (Time.deltaTime * rotationSpeed) / 4f);
                    }
                    else
                    {
                        //Wait 0.2 seconds where player still has input ignored for camera to turn. 
                        StartCoroutine(WaitToEnableCameraRotation(0.2f));
                        mRotateBack = false;
                        mInExtendedTime = false;
                    }
                }
                else
                {
                    //Still wait 0.2 seconds where player still has input ignored for camera to turn.  
                    StartCoroutine(WaitToEnableCameraRotation(0.2f));
                    mRotateBack = false;
                    mInExtendedTime = false;
                }
            }
        }
        catch (System.Exception)
        {
            NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
        }
    }

    void OnDestroy()
    {
        
        // If the object goes away before WaitToEnableCameraRotation finished, controls are still
        // given back here.
        if (!mRestored && playerDisabled)
        {
            LDScriptManager.Instance.EnablePlayerControls();
        }
        NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
    }
	
	/// <summary>
	/// The delay keeps input off while the camera settles; mRestored then stops OnDestroy from
	/// enabling controls a second time.
	/// </summary>
	private IEnumerator WaitToEnableCameraRotation(float time)
    {
        yield return new WaitForSeconds(time);
        
        LDScriptManager.Instance.EnablePlayerControls();
		
        mRestored = true;
    }
}
