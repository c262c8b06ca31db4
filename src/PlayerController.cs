using System;
using UnityEngine;

/// <summary>
/// Primary controller for the player. Has multiple variables that can be tweaked to change the feel of the player.
/// </summary>
[AddComponentMenu("Scripts/Player/Player Controller")]
[RequireComponent (typeof (Rigidbody))]
public class PlayerController : Controller
{
    #region Constants

    const int multiplierDeltaT = 10;
    #endregion
	
	public delegate void MyJumpDelegate();
    private static PlayerController mInstance = null;
    public float TotalHeelTurnTime = 1.5f;

    public Vector3 LastPosition = Vector3.zero;
    public static PlayerController Instance { get { return mInstance; } }
    public enum PlayerState
    {
        Idle = 0,
        Walk,
        SlowRun,
        Run,
        FastRun,
        BackWalk
    }

    public PlayerState playerState
    {
        get { return mPlayerState; }
    }

    private bool mApplyJumpForce;
    private Quaternion mStoppedRotationPoint;
    private float mStopJumpForceTime;
    private bool mIsIdle;
    private bool mCheck180;

    // Flags used to track if the player is
	// inside the yard area, for removal of PA while outside
	// of that area.
    public bool isInYardArea = false;
    public GameObject yardArea = null;

    private GameObject mAnimationObj;

    public GameObject AnimationGameObject
    {
        get
        {
            if (mAnimationObj == null)
            {
                mAnimationObj = Tools.GetAnimationObject(gameObject);
            }
            return mAnimationObj;
        }
    }

    private Transform mPlatform;
    private float lastTiltAmount;

    public static GameObject target
    {
        get { return mInstance == null ? null : mInstance.gameObject; }
    }

    public static GameObject audioGameObject
    {
        get { return mInstance == null ? null : mInstance.mAudioGO; }
    }

    public static bool isPaused
    {
        get { return mShouldBePaused; }
        set { mShouldBePaused = value; }
    }

    public static bool ignoreInput
    {
        get { return mIgnoreInput;  }
        set { mIgnoreInput = value;  }
    }
	
    public static bool IsUIPaused
    {
        get { return Instance != null && Instance.UIPaused; }

        set
        {
            if ( Instance != null )
            {
                Instance.UIPaused = value;
                Instance.UIPauseDirty = true;
            }
        }
    }

    #region Properties

    /// <summary>
    /// Gets and sets the position of player on the world.
    /// </summary>
    /// <value>The position.</value>
    public override Vector3 position
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    /// <summary>
    /// Gets or sets the rotation of the player.
    /// </summary>
    /// <value>The rotation.</value>
    public Quaternion rotation
    {
        get { return transform.rotation; }
        set { transform.rotation = value; }
    }

    /// <summary>
    /// Gets or sets a value that determines if the player can move.
    /// </summary>
    /// <value><c>true</c> if enable movement; otherwise, <c>false</c>.</value>
    public bool enableMovement
    {
        get { return mEnableMovement; }
        set { mEnableMovement = value; }
    }

    /// <summary>
    /// Gets a value indicating whether the player is idle.
    /// </summary>
    /// <value><c>true</c> if is idle; otherwise, <c>false</c>.</value>
    public bool isIdle
    {
        get { return mIsIdle; }
    }

    public bool readyToMove
    {
        get { return mReadyToMove; }
        set { mReadyToMove = value; }
    }

    public bool isKinematic
    {
        get { return GetComponent<Rigidbody>().isKinematic; }
        set { GetComponent<Rigidbody>().isKinematic = value; }
    }

    #endregion

    #region Public Methods
    /// <summary>
    /// Sets the players position.
    /// </summary>
    /// <param name="newPos">New position.</param>
    public void ResetPosition(Vector3 newPos)
    {
        transform.position = newPos;
        // The previous position is reset too, so the idle anti-slide does not snap back to the old
        // spot.
        mPreviousPosition = newPos;
    }

    /// <summary>
    /// Applies a new states to the player controller. This is used to make changes when states like new gravity or new mass
    /// happens.
    /// </summary>
    /// <param name="state">State.</param>
    public void ApplyControllerState(PlayerControllerState state)
    {
        // States are additive deltas. RemoveControllerState must receive the same state to undo
        // them exactly. Gravity is global, so it affects every rigidbody.
        if (state.jumpConstant != null)
            jumpForceConstant += (float)state.jumpConstant;
        if (state.jumpForwardSpeed != null)
            jumpForwardSpeed += (float)state.jumpForwardSpeed;
        if (state.gravity != null)
            Physics.gravity += (Vector3)state.gravity;
        if (state.playerMass != null)
            GetComponent<Rigidbody>().mass += (float)state.playerMass;
        if (state.runSpeed != null)
            runSpeed += (float)state.runSpeed;
    }

    /// <summary>
    /// Removes control states. Almost a clone of ApplyControllerState, but does the opposite instead. Used for removing  the application of those controller
    /// </summary>
    /// <param name="state">State.</param>
    public void RemoveControllerState(PlayerControllerState state)
    {
        if (state.jumpConstant != null)
            jumpForceConstant -= (float)state.jumpConstant;
        if (state.jumpForwardSpeed != null)
            jumpForwardSpeed -= (float)state.jumpForwardSpeed;
        if (state.gravity != null)
            Physics.gravity -= (Vector3)state.gravity;
        if (state.playerMass != null)
            GetComponent<Rigidbody>().mass -= (float)state.playerMass;
        if (state.runSpeed != null)
            runSpeed -= (float)state.runSpeed;
    }
	
	#endregion

    #region Unity Events

    /// <summary>
    /// Initialize controller static variables.
    /// </summary>
    void OnEnable()
    {
        waterLayer = LayerMask.NameToLayer("Water");

        // With DontDestroy set, the singleton is not reassigned, so a temporary controller in a
        // cutscene leaves the existing instance in place.
        if (!DontDestroy)
        {
            if (mInstance != null)
            {
                // DestroyImmediate on the old instance removes only that component, not its
                // GameObject.
                DestroyImmediate(mInstance);
            }

            mInstance = this;
        }
        // Enabling always clears the UI pause and marks it dirty.
        IsUIPaused = false;
        controller.OnEnable(this);
    }

    /// <summary>
    /// Cleanup controller static variables.
    /// </summary>
    void OnDisable()
    {
        if (!DontDestroy && mInstance == this)
        {
            mInstance = null;
        }
        controller.OnDisable();
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        Collider collider = GetComponent<Collider>();
        if (collider == null)
        {
          collider = gameObject.GetComponentInChildren<Collider>();
        }

        if (collider == null)
        {
          Debugger.LogError( name + " is missing a collider!");
        }
        else
        {
            if (collider.material == null)
            {
                collider.material = new PhysicMaterial( "PlayerController Material" );
            }
            collider.material.bounciness = colliderBounciness;
            bounds = collider.bounds.size;
            // The radius is half the larger horizontal collider size and is used for wall probing.
            mRadius = Mathf.Max( bounds.x, bounds.z ) * 0.5f;
        }

        // Add an Audio Listener to the Camera
        SoundManager.Instance.AddAudioListener();

        // Now Add an Audio Source
        mAudioGO = new GameObject( "Audio" );
        mAudioGO.transform.parent = transform;
        SoundManager.Instance.CreatePlayerAudioSources();
    }
	
	public MyJumpDelegate onJump;

    public void NotifyJumpAction( float jumpForce )
    {
        mJumpTime = Time.time;
        mJumping = true;
        SendMessage( "OnJump", jumpForce, SendMessageOptions.DontRequireReceiver );
    }

    //Check to see if the player is in the air.
    void Jump( bool isOn )
    {
        if ( isOn && isGrounded && mEnableMovement )
        {
            // Even though the CharacterController component is disabled, we should still clamp the player velocity on the Y in here like it would be normally
            if ( !GetComponent<Rigidbody>().isKinematic )
            {
                // Vertical velocity is cleared first so a jump while falling or rising always
                // starts from the same upward speed.
                GetComponent<Rigidbody>().velocity = new Vector3( GetComponent<Rigidbody>().velocity.x, 0.0f, GetComponent<Rigidbody>().velocity.z );
            }
            mJumpTime = Time.time;

            SendMessage( "OnJump", jumpForceConstant, SendMessageOptions.DontRequireReceiver );

            if ( onJump != null )
                onJump();

            // For applicable jump styles, force is applied in here
            if ( jumpStyle == JumpStyle.SingleForce )
            {
                // A single impulse is expressed as a velocity: force / mass × fixed step. Example:
                // 200 / 1 × 0.02 = 4 units per second upward.
                float jumpVelocity = jumpForceConstant / GetComponent<Rigidbody>().mass * Time.fixedDeltaTime;
                GetComponent<Rigidbody>().velocity = new Vector3( GetComponent<Rigidbody>().velocity.x, jumpVelocity, GetComponent<Rigidbody>().velocity.z );
                mJumping = true;
            }
        }

        // If you decide to stop jump early, then reset the jump time
        if ( !isOn )
        {
            // A jump time of -100 marks "no active jump" for the linear and bracketed styles,
            // which check mJumpTime > 0.
            mJumpTime = -100f;
        }
    }

    public bool forwardMovement
    {
        get{
            return (!IsUIPaused && !ignoreInput && readyToMove && controller.ForwardMovement()) || cursedForwardMovement;
        }
    }

    public bool backwardMovement
    {
        get{
            return !IsUIPaused && !ignoreInput && readyToMove && controller.BackwardMovement();
        }
    }
    
    bool leftMovement
    {
        get{
            return !IsUIPaused && !ignoreInput && readyToMove && controller.LeftMovement();
        }
    }
    
    bool rightMovement
    {
        get{
            return !IsUIPaused && !ignoreInput && readyToMove && controller.RightMovement();
        }
    }    

    bool rightRotation
    {
        get{
            return !IsUIPaused && !ignoreInput && readyToMove && controller.RightRotation();
        }
    }
    
    bool leftRotation
    {
        get{
            return !IsUIPaused && !ignoreInput && readyToMove && controller.LeftRotation();
        }
    } 

    public bool cursedForwardMovement
    {
        get{return mCursedForwardMovement;}
        set{mCursedForwardMovement = value;}
    }

    bool strafeButton
    {
        get{
            return readyToMove && controller.StrafeButton();
        }
    }
    
    bool runButton
    {
        get{return false;} //autorun should get called all the time now.
    }
    	
    void CalculateLookDirection( float delta )
	{	
        if ( delta == 0.0f || mShouldBePaused )
		{
			return;
		}

        // Default this to false
        IsTurning = false;

		if (strafeButton)
		{
			return;
		}

        float factor = GetTurnFactor();
        
        if ( factor != 0.0f )
        {
            if ( mEnableMovement )
            {
                Vector3 angle = transform.rotation.eulerAngles;
                // factor is in degrees per second and delta is the frame time returned by the
                // controller.
                angle.y += factor * delta;
                transform.rotation = Quaternion.Euler( angle );
            }
            else
            {
                Vector3 angle;
                // While movement is disabled, turning accumulates on a separate stored rotation
                // instead of the transform. A yaw of exactly 0 is treated as unset and seeded from
                // the transform.
                if(mStoppedRotationPoint.eulerAngles.y.Equals(0.0f))
                {
                    angle = transform.rotation.eulerAngles;
                }
                else
                {
                    angle = mStoppedRotationPoint.eulerAngles;
                }
                angle.y += factor * delta;
                mStoppedRotationPoint = Quaternion.Euler( angle );
            }
        }	
	}

    float GetTurnFactor()
    {
        // When the input controller supplies its own turning factor, keyboard rotation is ignored.
        if(!controller.HasTurningFactor())
        {
            float factor = 0.0f;

            // Update the turning factor
            if ( leftRotation  && !ignoreInput)
            {
                factor -= isGrounded ? turnSpeed : turnAirSpeed;
                IsTurning = true;
            }
            if ( rightRotation && !ignoreInput)
            {
                factor += isGrounded ? turnSpeed : turnAirSpeed;
                IsTurning = true;
            }

            return factor;
        }

        float turningFactor = controller.GetTurningFactor();

        IsTurning = turningFactor != 0.0f;

        return turningFactor;
    }

    private Vector3 CalculateMovementDirection ()
    {	  	
		Vector3 forwardDirection = Vector3.zero;
		Vector3 strafeDirection = Vector3.zero;
		// Walls are probed at collisionFactor times the collider radius. With the defaults this is
		// twice the half-width.
		float rayDistance = mRadius * collisionFactor;

        RaycastHit[] allHits;
		if (forwardMovement)
		{
			// This scaling is lost to the normalization below, so only the direction matters.
			forwardDirection += transform.rotation * Vector3.forward * Time.deltaTime * multiplierDeltaT;
		}

		if (backwardMovement)
		{
			forwardDirection += transform.rotation * -Vector3.forward * Time.deltaTime * multiplierDeltaT;
		}

        Vector3 rayStart = transform.position;
        // Rays start stepHeight above the pivot, so obstacles lower than that do not block
        // movement.
        rayStart.y += stepHeight;

        // A zero direction, with no forward input, yields no hits.
        allHits = Physics.RaycastAll(rayStart, forwardDirection, rayDistance, (int)colliderLayers);
		
        if(GetWallCollision(allHits))
        {
            forwardDirection = Vector3.zero; 
        }

        if (strafeButton)
        {
            if(leftMovement) 
			{
			strafeDirection += transform.rotation * Vector3.left * Time.deltaTime * multiplierDeltaT ;
			}
				
            if(rightMovement) 
			{
			strafeDirection += transform.rotation * Vector3.right * Time.deltaTime * multiplierDeltaT;
			}

            allHits = Physics.RaycastAll(rayStart, strafeDirection, rayDistance, (int)colliderLayers);
		    
            if(GetWallCollision(allHits))
            {
                strafeDirection = Vector3.zero; 
            }
        }
		// The result is a unit vector or zero. Diagonal input does not move faster.
		return (forwardDirection + strafeDirection).normalized;
    }


    private Quaternion tiltQuaternion = Quaternion.identity;
    private float CalculatePlayerVelocity ( Vector3 movementDirection )
    {
        // The tilt added on the previous frame is removed first, so the rotation and 180 checks
        // below work on the untilted facing. The fresh tilt is multiplied back in at the end. Both
        // steps must stay paired or the tilt accumulates.
        AnimationGameObject.transform.localRotation = AnimationGameObject.transform.localRotation * (Quaternion.Inverse(tiltQuaternion));

        bool velocityCheck = true;
        if(GetComponent<Rigidbody>().velocity.magnitude > 0.0f)
        {
            velocityCheck = false;

        }


        // mCheck180 is set during the previous frame's heel turn, so this compares the rotation
        // from before that turn with the rotation after it. A yaw change strictly between 0 and
        // 180 sends false and anything else sends true.
        if(mCheck180)
        {
            Quaternion localRot =  AnimationGameObject.transform.localRotation;
            float lastEuler = lastAvatarRotation.eulerAngles.y;
            float currentEuler = localRot.eulerAngles.y;
            float moveRotEuler = currentEuler - lastEuler;
            SendMessage("On180", moveRotEuler > 0.0f && moveRotEuler < 180.0f ? false : true , SendMessageOptions.DontRequireReceiver);
            mCheck180 = false;
        }

        mPlayerState = PlayerState.Idle;

        mIsIdle = false;

        // Calculate the speed of the character in the movement direction
        float velocity = 0.0f;
        
        // Vertical movement (standard case)
        float forwardVelocity = Vector3.Dot(transform.rotation * Vector3.forward, movementDirection);
        if(forwardVelocity != 0.0f)
        {
            // Cursed forward movement always walks, even when auto-run time has passed.
            if(runButton || cursedForwardMovement)
            {
                velocity += Mathf.Abs(forwardVelocity) * forwardWalkingSpeed;
                mPlayerState = PlayerState.Walk;
            }
            else if(ShouldRun())
            {
                velocity += Mathf.Abs(forwardVelocity) * runSpeed;
                if(runSpeed > 46f)
                {
                    mPlayerState = PlayerState.FastRun;
                }
                else
                {
                    mPlayerState = PlayerState.Run;
                }
            }
            else
            {
                float run1Velocity = velocity + (Mathf.Abs(forwardVelocity) * slowRunSpeed);
                float run2Velocity = velocity + (Mathf.Abs(forwardVelocity) * runSpeed);
                // Before auto-run kicks in, speed blends from slowRunSpeed toward runSpeed by
                // RunPercent. Example: half the delay elapsed gives 35 with the defaults 30 and
                // 40.
                velocity = Mathf.Lerp(run1Velocity, run2Velocity, RunPercent);
                mPlayerState = PlayerState.SlowRun;
            }
        }
        
        // Horizontal movement (strafing)
        float horizontalVelocity = 0.0f;
        float rightVelocity = Vector3.Dot(transform.rotation * Vector3.right, movementDirection);
        float absRightVelocity = Mathf.Abs(rightVelocity);
        if (rightVelocity != 0.0f)
        {
            if (runButton)
            {
                horizontalVelocity += absRightVelocity * forwardWalkingSpeed;
                mPlayerState = PlayerState.Walk;
            }
            else if (ShouldRun())
            {
                horizontalVelocity += absRightVelocity * runSpeed;

                if(runSpeed > 46f)
                {
                    mPlayerState = PlayerState.FastRun;
                }
                else
                {
                    mPlayerState = PlayerState.Run;
                }
            }
            else
            {
                float run1Velocity = horizontalVelocity + (absRightVelocity * slowRunSpeed);
                float run2Velocity = horizontalVelocity + (absRightVelocity * runSpeed);
                horizontalVelocity = Mathf.Lerp(run1Velocity, run2Velocity, RunPercent);
                mPlayerState = PlayerState.SlowRun;
            }
        }
        
        float maxSpeed = runSpeed;
        // This scales the animation speed around a reference run speed of 46. Example: runSpeed 40
        // gives 1 + (-6/46) × 0.3 ≈ 0.96. The same 46 also separates Run from FastRun.
        float runSpeedPercent = 1.0f + ((runSpeed - 46f) / 46f) * 0.3f;

        switch(mPlayerState)
        {
            // Adjust max speed
            case PlayerState.Run:
            case PlayerState.FastRun:
                maxSpeed = runSpeed;
                SendMessage("OnRun", runSpeedPercent, SendMessageOptions.DontRequireReceiver);
                break;
            case PlayerState.SlowRun:
                maxSpeed = runSpeed;
                SendMessage("OnSlowRun", runSpeedPercent, SendMessageOptions.DontRequireReceiver);
                break;
            case PlayerState.Walk:
                maxSpeed = forwardWalkingSpeed;
                SendMessage("OnWalk", velocity, SendMessageOptions.DontRequireReceiver);
                break;
            case PlayerState.BackWalk:
                SendMessage("OnBackWalk", -velocity, SendMessageOptions.DontRequireReceiver);
                break;
            default:
                mIsIdle = true;
                SendMessage("OnIdle", SendMessageOptions.DontRequireReceiver);
                break;
        }
        
        if(mPlayerState == PlayerState.Idle || mPlayerState == PlayerState.BackWalk)
        {
            Vector3 euler = AnimationGameObject.transform.localRotation.eulerAngles;
            euler.x = 0;
            euler.z = 0;
            AnimationGameObject.transform.localRotation = Quaternion.RotateTowards(AnimationGameObject.transform.localRotation, Quaternion.Euler(euler), Time.deltaTime * 360);
            
        }
        else
        {
            Vector3 angular = movementDirection;
            angular.y = 0;
            // The negative y offset, up to -0.3 at full run, pitches the look rotation down so the
            // model leans forward as run speed builds.
            angular.y += (RunPercent * -0.3f);
            Quaternion q = Quaternion.LookRotation(angular);
            lastAvatarRotation = AnimationGameObject.transform.localRotation;
            float AnimationGameObjectAngleMultiplier = 2.3f;
            
            if(velocityCheck && velocity < 0)
            {
                velocityCheck = false;
            }
            // A direction change of more than 1.9 between unit vectors means a reversal of roughly
            // 144 degrees or more. Example: forward (0,0,1) to back (0,0,-1) differs by 2. A turn
            // only starts when grounded and the body is already moving.
            if ((lastMovementDirection - movementDirection).magnitude > 1.9f && !velocityCheck && isGrounded)
            {
                mCheck180 = true;
                mTimeStartedWalking = Time.time;
                mHeelTurnTime = TotalHeelTurnTime;
            }

            Quaternion newRotation = Quaternion.identity;
            if(mHeelTurnTime > 0.0f)
            {
                // While the heel-turn timer runs, the slerp weight grows from 0 toward 1 over
                // TotalHeelTurnTime. Example: with 1.5 s total and 0.75 s left the weight is 0.5.
                // Because each frame starts from the current rotation, the turn converges faster
                // than linear.
                newRotation = Quaternion.Slerp(AnimationGameObject.transform.rotation, q, (TotalHeelTurnTime - mHeelTurnTime) / TotalHeelTurnTime);
                mHeelTurnTime -= Time.deltaTime;
                if (mHeelTurnTime < 0.0f)
                    mHeelTurnTime = 0.0f;
            }
            else
            {
                // Outside a heel turn the avatar turns at most 180 × 2.3 = 414 degrees per second
                // toward the movement direction.
                newRotation = Quaternion.RotateTowards(AnimationGameObject.transform.rotation, q, 180.0f * Time.deltaTime * AnimationGameObjectAngleMultiplier);
            }

				AnimationGameObject.transform.rotation = newRotation;
	            lastMovementDirection = movementDirection;
        }
        
        float totalVelocity = velocity + horizontalVelocity;
        if (totalVelocity > maxSpeed)
        {
            totalVelocity = maxSpeed;
        }

        float norm = 0.0f;

        Quaternion currentRot = AnimationGameObject.transform.rotation;
        float lastY = lastFullRotation.eulerAngles.y;
        float currentY = currentRot.eulerAngles.y;
        // The yaw change since last frame is scaled by -deltaTime and clamped to ±0.1, then
        // normalized to -1..1. Only small per-frame changes produce a partial tilt. Example: a 3
        // degree change at 0.02 s gives -0.06, so norm is -0.6 and the tilt is -8.4 × RunPercent.
        // A yaw that wraps past 0/360 gives a large delta that saturates the clamp.
        float deltaRot = currentY - lastY;
        
        deltaRot = deltaRot * Time.deltaTime * (-1);
        
        if(deltaRot > 0.1f)
        {
            deltaRot = 0.1f;
        }
        else if(deltaRot < -0.1f)
        {
            deltaRot = -0.1f;
        }
        
        norm = deltaRot / 0.1f;

        float desiredTiltAmount = 0.0f;
        desiredTiltAmount = 14f * norm * RunPercent;
        
        if(movementDirection.magnitude == 0)
        {
            desiredTiltAmount = 0.0f;
        }
        // velocityDamp is reset every call, so SmoothDamp keeps no momentum between frames. It
        // only eases toward the target with a 0.05 s smoothing time.
        float velocityDamp = 0.0f;
        float finalTiltAmount = Mathf.SmoothDamp(lastTiltAmount, desiredTiltAmount, ref velocityDamp, 0.05f);
        lastTiltAmount = finalTiltAmount;
        Vector3 finalRot = new Vector3(0f, 0f, lastTiltAmount);
        tiltQuaternion.eulerAngles = finalRot;
        AnimationGameObject.transform.localRotation = AnimationGameObject.transform.localRotation * (tiltQuaternion);
        
        lastFullRotation = AnimationGameObject.transform.rotation;
        
        return totalVelocity;
    }

    public bool ShouldRun()
    {
        // If we want to ignore running altogether, then return false
        return useAutoRun && (mTimeStartedWalking > 0.0f) && ((Time.time - mTimeStartedWalking) * 1000.0f > runAfterMS) && !runButton;
    }

    public float RunPercent
    {
        get
        {

            if(ShouldRun())
            {
                return 1.0f;
            }

            if(isIdle)
            {
                return 0.0f;
            }

            // This gives the fraction of the auto-run delay that has elapsed, clamped to 0..1. A
            // runAfterMS of 0 divides by zero, and the clamp of the result decides the outcome.
            return Mathf.Clamp((Time.time - mTimeStartedWalking) * 1000.0f / runAfterMS, 0.0f, 1.0f);
        }
    }

    void ApplyPlayerVelocity( float delta )
    {
        // Ignore any velocity modifications if that flag is set
        if ( ignoreVelocity )
        {
            return;
        }

        if ( GetComponent<Rigidbody>() != null && !GetComponent<Rigidbody>().isKinematic )
        {
            if(!ignoreInput || (ignoreInput && cursedForwardMovement))
            {
                // Jump and gravity style based on Unity's First Person Controller
                int steps = Mathf.RoundToInt( delta * 1000 );

                // For linear jump
                if ( jumpStyle == JumpStyle.Linear )
                {
                    // The linear jump pushes for only 0.1 s after the press, with force scaled by
                    // the step count so it does not depend on the step length.
                    if ( mJumpTime > 0 && Time.time - mJumpTime < 0.1f )
                    {
                        // Ensure that we account for the raycast step speed
                        float jumpVelocity = ( jumpForceConstant * steps ) / 100.0f;
                        GetComponent<Rigidbody>().AddForce( 0, jumpVelocity, 0 );
                    }
                }
                else if ( jumpStyle == JumpStyle.Bracketed )
                {
                    mApplyJumpForce = false;
                    // The bracketed jump picks the first threshold the hold time is still under.
                    // This extends the force window to 0.3, 0.4 or 0.5 s after the press while the
                    // key is held. Releasing sets mJumpTime to -100, which stops further
                    // extension.
                    if(mJumpTime > 0)
                    {
                        float delta2 = (Time.time - mJumpTime);
                        if(delta2 < jumpTimeLow)
                        {
                            mStopJumpForceTime = mJumpTime + jumpTimeLow;
                        }
                        else if(delta2 < jumpTimeMed)
                        {
                            mStopJumpForceTime = mJumpTime + jumpTimeMed;
                        }
                        else if(delta2 < jumpTimeHigh)
                        {
                            mStopJumpForceTime = mJumpTime + jumpTimeHigh;
                        }
                    }
                    
                    // The force continues until mStopJumpForceTime passes, even after release, so
                    // a jump lasts at least the low bracket.
                    if(Time.time - mStopJumpForceTime < 0.0f)
                    {
                        mApplyJumpForce = true;
                    }
                    if(mApplyJumpForce)
                    {
                        GetComponent<Rigidbody>().AddForce(0, jumpForceConstant/10.0f , 0);
                    }
                }

                Vector3 charVelocity = GetComponent<Rigidbody>().velocity;

                // The following check is for moving platforms
                Vector3 platformVelocity = Vector3.zero;
                // Platform velocity is taken out before friction and capping and added back at the
                // end, so only the player's own motion relative to the platform is damped and
                // limited.
                if( transform.parent != null && transform.parent.GetComponent<Rigidbody>() != null )
                {
                    platformVelocity = transform.parent.GetComponent<Rigidbody>().velocity;
                    charVelocity -= platformVelocity;
                }

                float friction = airFricition;
                if ( isGrounded )
                {
                    // Friction only for the player on the ground
                    friction = groundFriction;
                    // Ground friction is applied once per millisecond of the step, so it stays the
                    // same per second whatever the physics rate. Example: a 0.02 s step gives 20
                    // steps, and 0.99^20 leaves about 82% of the horizontal speed. Air friction is
                    // applied once per step instead.
                    for(int i = 0; i < steps; i++)
                    {
                        charVelocity.x *= friction;
                        charVelocity.z *= friction;
                    }
                }
                else
                {
                    charVelocity.x *= friction;
                    charVelocity.z *= friction;
                }

                // Apply velocity
                if(mVelocity.sqrMagnitude > 0.001f)
                {
                    charVelocity += mVelocity * delta;
                }

                // Cap it at your current max velocity
                Vector3 horizVelocity = charVelocity;
                horizVelocity.y = 0.0f;

                float horizVelocitySqr = horizVelocity.sqrMagnitude;
                currentSpeed = 0.0f;
                // While idle the speed cap is zero, so any leftover horizontal velocity is capped
                // away.
                if(!isIdle)
                {
                    currentSpeed = Mathf.Lerp(slowRunSpeed, runSpeed, RunPercent);
                    
                    if(ShouldRun())
                    {
                        currentSpeed = runSpeed;
                    }
                    
                    if(runButton)
                    {
                        currentSpeed = forwardWalkingSpeed;
                    }
                }
                
                float specificJumpSpeed = 1.0f;
                
                // A value of -1 means no override, so airborne speed keeps the ground cap.
                if(jumpForwardSpeed != -1.0f)
                {
                    specificJumpSpeed = jumpForwardSpeed;
                }

                float speed = isGrounded ? currentSpeed : currentSpeed * specificJumpSpeed;

                if ( horizVelocitySqr > speed * speed )
                {
                    // If there's a overflow, proportionately bring down the total velocity

                    float proportion = speed / Mathf.Sqrt( horizVelocitySqr );
                    charVelocity.x = horizVelocity.x * proportion;
                    charVelocity.z = horizVelocity.z * proportion;
                }

                if ( !GetComponent<Rigidbody>().isKinematic )
                {
                    GetComponent<Rigidbody>().velocity = platformVelocity + charVelocity;
                }
            }
        }
    }

    /// <summary>
    /// Handles input events.
    /// </summary>
    /// <param name="startEvent">If set to <c>true</c> start event. Used for activating an input</param>
    /// <param name="eventType">Event type. Used for identifying what this input is</param>
    /// <param name="key">Key.</param>
    public override bool OnInputEvent( bool startEvent, InputEventType eventType, KeyCode key )
    {
        if( eventType == InputEventType.Jump )
        {
            if ( !ignoreInput && !isPaused && GetComponent<Rigidbody>() != null && !GetComponent<Rigidbody>().isKinematic && readyToMove )
            {
                if ( key == KeyCode.Space )
                {
                    Jump( startEvent );
                    return true;
                }
                else if ( forwardMovement || backwardMovement || ( strafeButton && ( leftMovement || rightMovement ) ) )
                {
                    // Only a first press starts the auto-run timer. While a walk is in progress,
                    // extra movement keys keep the existing start time.
                    if(startEvent && mTimeStartedWalking == -100.0f)
                    {
                        mTimeStartedWalking = Time.time;
                    }
                    
                    return true;
                }
                else if (!startEvent && !forwardMovement && !backwardMovement)
                {
                    if (!strafeButton || (!leftMovement && !rightMovement))
                    {
                        mTimeStartedWalking = -100.0f;
                    }
                }
            }
            
            return false;
        }
        else if( eventType == InputEventType.RotateCamera )
        {
            if(isPaused || cursedForwardMovement)
            {
                return false;
            }
            if ( startEvent )
            {	
                // Holding both mouse buttons counts as walk input. The timer restarts only if it
                // is not already counting.
                if (
                        (	Mouse.Instance.IsButtonDown( KeyCode.Mouse0 ) && key == KeyCode.Mouse1 ) ||
                        (	Mouse.Instance.IsButtonDown( KeyCode.Mouse1 ) && key == KeyCode.Mouse0 )
                    )
                {
                    if(RunPercent <= 0.0f)
                    {
                        mTimeStartedWalking = Time.time;
                    }
                    return true;
                }
            }
            
            if ( !startEvent )
            {
                if( key == KeyCode.Mouse0 || key == KeyCode.Mouse1 )
                {
                    if (!forwardMovement)
                    {
                        mTimeStartedWalking = -100.0f;
                    }
                    return true;
                }
            }
            
            return false;
        }

        return false;
    }

    public void Update()
    {
        // Cursed forward movement overrides a UI pause but not the game pause or a mini-game
        // pause.
        if( isPaused || MiniGameManager.Instance.IsPaused || (IsUIPaused && !cursedForwardMovement) )
        {
            // The body is frozen once per pause. UIPauseDirty forces a re-freeze when the UI pause
            // is toggled again. Velocity is saved before it is zeroed so it can be restored on
            // resume.
            if ( !mAlreadyPaused || UIPauseDirty )
            {
                UIPauseDirty = false;
                mAlreadyPaused = true;
                mSavedVelocity = GetComponent<Rigidbody>().velocity;
                if ( GetComponent<Rigidbody>().isKinematic == false )
                {
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                    GetComponent<Rigidbody>().isKinematic = true;
                }
                
                mIsIdle = true;
                SendMessage( "OnIdle", SendMessageOptions.DontRequireReceiver );
                mJumpTime = -100f;
            }

            controller.OnUpdate();
        }
        else if( !isPaused && !IsUIPaused && !MiniGameManager.Instance.IsPaused || cursedForwardMovement )
        {
            if ( mAlreadyPaused )
            {
                mAlreadyPaused = false;
                // This resumes with the saved velocity. The body is made non-kinematic even if it
                // was already kinematic before the pause.
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<Rigidbody>().velocity = mSavedVelocity;
            }
            
            CalculateLookDirection(controller.OnUpdate());
            
            if ( mEnableMovement )
            {
                Vector3 movementDirection = controller.HasMovingDirection()? controller.GetMovingDirection() : CalculateMovementDirection();
                mVelocity = movementDirection * CalculatePlayerVelocity( movementDirection );
            }
        }
        
        // Send message when move and groud.
        if ( isGrounded == true && wasGrounded == false)
            SendMessage( "OnLanding", SendMessageOptions.DontRequireReceiver );
        else if ( isGrounded == true && wasGrounded == true)
            SendMessage( "OnGround", SendMessageOptions.DontRequireReceiver );

        wasGrounded = isGrounded;        
        StopPlayerFromSliding();
    }

    /// <summary>
    /// Gets the current angle the player is facing.
    /// </summary>
    /// <returns>The current angle.</returns>
    public Vector3 GetCurrentAngle()
    {
        if(mEnableMovement)
        {
            return transform.rotation.eulerAngles;
        }
        else
        {
            return mStoppedRotationPoint.eulerAngles;
        }
    }
    /// <summary>
    /// Update that is synced with the physics engine. Mainly used for moving the player around.
    /// </summary>
    void FixedUpdate()
    {
        // This skips both the ground test and velocity while an intro object is active and the
        // game is paused.
        if((IntroObjectController.Instance != null) && isPaused)
        {
            return;
        }

        // While the microgame menu is shown, horizontal and vertical velocity are both zeroed each
        // step. The kinematic check avoids setting velocity on a kinematic body.
        if( HUDManager.Instance.IsMenuVisible( HUDManager.MenuState.Microgame ) )
        {
            if ( GetComponent<Rigidbody>().isKinematic == false )
            {
                GetComponent<Rigidbody>().velocity = Vector3.zero;
            }

			return;
        }

        float totalDist = 0.5f;
        
        ZoneAreasColorConvertor.Instance.ShowAreaName();
        // If we have a collider, use its extends along sides to calculate the radius (Temp. we are only considering the XZ axises)
        if ( GetComponent<Collider>() != null )
        {
            Vector3 extends = GetComponent<Collider>().bounds.extents;
            totalDist = Mathf.Max( extends.x, extends.z );
        }

        // Only update when player has moved (eg. optimization so that the rigidbody gravity can drag the player downwards)
        if ( transform.position != LastPosition ) 
		{
            // The sphere is raised by 60% of the larger horizontal extent and has a radius of 90%
            // of it. Example: with an extent of 0.5 the center is 0.3 above the pivot, the radius
            // is 0.45, and it reaches 0.15 below the pivot to touch the ground.
            colliders = Physics.OverlapSphere(transform.position + Vector3.up * (totalDist * 0.6f), totalDist * 0.9f, (int)colliderLayers);
            bool foundYardArea = false;
            bool fullyTriggers = true;
            isWater = false;
            if (colliders != null)
            {
                foreach (Collider col in colliders)
                {
                    if (!foundYardArea && ObjectIdentifier.ObjectIsOfType(ObjectIdentifier.ObjectType.yardMovable, col.gameObject))
                    {
                        foundYardArea = true;
                        // If we find the yard area, then we
                        // save it as such.
                        isInYardArea = true;
                        yardArea = col.gameObject;
                    }
                    
                    if (fullyTriggers && !col.isTrigger)
                    {
                        // If the collider is not a trigger, it should be counted as a valid collision
                        fullyTriggers = false;
                    }
                    
                    if( isWater == false && col.gameObject.layer == waterLayer )
                    {
                        isWater = true;
                    }
                }
                
                // But still declare that we are grounded (on a platform)
                isGrounded = colliders.Length > 0 && !fullyTriggers;
            }

            // If we didn't find the yard area, this means we aren't 
            // in the yard.
            if (!foundYardArea) {
                isInYardArea = false;
                yardArea = null;
            }

            // Put the player on the platform or unparent them so that they can go off it
            if ( isGrounded )
            {
                mJumping = false;
                // Find if any of the colliders are a platform, if they are then parent to them so they are also moving
                foreach ( Collider col in colliders )
                {
                    if ( col.gameObject.layer == RaycastLayer.Platform )
                    {
                        // The first platform-layer collider wins. mPlatform is not cleared when
                        // none is found while grounded, so the player stays parented until the
                        // platform is left or the player lands on something else.
                        mPlatform = col.transform;
                        break;
                    }
                }

                if ( mPlatform != null )
                {
                    if ( transform.parent != mPlatform )
                    {
                        transform.parent = mPlatform;

                        // SyncMoveNotifier for keeping the player "glued" to the moving platform
                        SyncMoveNotifier note = gameObject.GetComponent<SyncMoveNotifier>();
                        if ( note != null )
                        {
                            note.ParentToPlatform( mPlatform );
                        }
                    }
                }
                else if ( transform.parent != null && enableMovement && IntroObjectController.Instance == null )
                {
                    transform.parent = null;
                    mPlatform = null;

                    // SyncMoveNotifier for unparenting player from moving platform
                    SyncMoveNotifier note = gameObject.GetComponent<SyncMoveNotifier>();
                    if ( note != null )
                    {
                        note.UnParentPlatform();
                    }
                }
            }
            else if ( mPlatform != null )
            {
                transform.parent = null;
                mPlatform = null;

                // SyncMoveNotifier for unparenting player from moving platform
                SyncMoveNotifier note = gameObject.GetComponent<SyncMoveNotifier>();
                if ( note != null )
                {
                    note.UnParentPlatform();
                }
            }

            // LastPosition is updated only inside this block, so the overlap test runs again on
            // the first step after any movement.
            LastPosition = transform.position;
        }

        // Physics velocity is applied every fixed step, even when the player has not moved and the
        // overlap test above was skipped, so gravity and friction keep acting on a standing
        // player.
        ApplyPlayerVelocity( Time.fixedDeltaTime );
    }

    void LateUpdate()
    {
        if(enableMovement)
        {
            // Keep the player level so that a pitched rotation does not throw off their movement.
            Vector3 lookDirection = transform.rotation * Vector3.forward;
            lookDirection.y = 0.0f;
            // Pitch is dropped from the facing. A facing straight up or down gives a zero vector
            // here.
            transform.rotation = Quaternion.LookRotation (lookDirection);
            
        }
    }
    public Vector3 groundNormal = Vector3.up;
    void OnCollisionStay(Collision col)
    {
        // If we are grounded, then record the ground's normal as a floating point value
        groundNormal = Vector3.up;
        if ( col.gameObject.layer == RaycastLayer.Terrain )
        {
            if(col.contacts.Length > 0)
            {
                int pos = 0;
                float up = -1f;
                
                for(int i = 0; i < col.contacts.Length; i++)
                {
                    // The contact whose normal points most upward is chosen. Ties go to the later
                    // contact.
                    if(col.contacts[i].normal.y >= up)
                    {
                        pos = i;
                        up = col.contacts[i].normal.y;
                    }
                }
                groundNormal = col.contacts[pos].normal;
            }
            else
            {
                groundNormal = Vector3.up;
            }
        }
    }

    /// <summary>
    /// Plays a specific animation on the player
    /// </summary>
    /// <param name="animationClipName">Animation name.</param>
    public float PlayAnimation(string animationClipName)
    {
        Animation anim = gameObject.GetComponentInChildren<Animation> ();
        if(anim == null)
        {
            Debugger.LogError("Failed to find animation");
            return -1.0f;
        }

        AnimationClip clip = anim.GetClip(animationClipName);
        if(clip != null)
        {
            SendMessage("OnAnimation", animationClipName, SendMessageOptions.DontRequireReceiver);
            return clip.length;
        }
        else
        {
            Debugger.LogWarning ("Failed to play " + animationClipName);
        }
        
        return -1.0f;
    }
    #endregion
    #region Private Methods

    /// <summary>
    /// Checks to see if a hit is on a wall.
    /// </summary>
    /// <returns><c>true</c>, if wall collision was gotten, <c>false</c> otherwise.</returns>
    /// <param name="hits">Array of hits that are being checked</param>
    private bool GetWallCollision(RaycastHit[] hits)
    {
        if(hits.Length > 0)
        {
            for(int x = 0; x < hits.Length; x++)
            {
                Rigidbody tempRb = hits[x].rigidbody;
                // Hits on non-kinematic rigidbodies and on triggers are not treated as walls.
                if(tempRb != null && !tempRb.isKinematic)
                {
                    continue;
                }

                if(hits[x].collider != null && hits [x].collider.isTrigger)
                {
                    continue;
                }

                // A surface steeper than MaximumSlope degrees counts as a wall. Horizontal
                // velocity is zeroed here as a side effect, while falling speed is kept.
                if( Vector3.Angle( hits[x].normal, Vector3.up ) > MaximumSlope )
                {
                    GetComponent<Rigidbody>().velocity = new Vector3(0, GetComponent<Rigidbody>().velocity.y, 0);
                    return true;
                }
            }
        }

        return false;
    }

    public void EnableMovementAndGravity(bool val)
    {
        enableMovement = val;
        GetComponent<Rigidbody>().useGravity = val;
    }


    private void StopPlayerFromSliding()
    {
        // Sliding correction is skipped whenever a CursedZing component is present on the player.
        CursedZing cursedZing = target.GetComponent<CursedZing>();
        if (cursedZing != null)
            return;
        /// Fixes a weird bug where the player was moving despite colliding with an unmovable object.
        /// This winds up snapping it back to its original position.
        if (isIdle && mPreviousIdle && ZoneManager.Instance.currentZoneName != null && !mJumping && isGrounded && wasGrounded && !LDScriptManager.Instance.playerMounted)
        {
            if (QAToolsManager.Instance == null || QAToolsManager.Instance.activeTool == null)
            {
                if ((mPreviousPosition - transform.localPosition).magnitude < 0.1f)
                {
                    transform.localPosition = new Vector3(mPreviousPosition.x, transform.localPosition.y, mPreviousPosition.z);
                }
            }
        }

        if (isIdle)
        {
            // The local position is recorded, so the snap compares positions inside the same
            // platform parent.
            mPreviousPosition = transform.localPosition;
            mPreviousIdle = true;
        }
        else
            mPreviousIdle = false;
    }
    private bool mPreviousIdle;
    
    /// <summary>
    /// Forces the player to send an update to the server with their current position.
    /// This is useful for telling the server that the player no longer has a 
    /// parent platform to be synced with.  The server should sync the player to their location
    /// before the platform was removed.
    /// </summary>
    internal void ForceUpdateMovement()
    {
        SyncMoveNotifier note = gameObject.GetComponent<SyncMoveNotifier>();
        if ( note != null )
        {
            note.SendMoveUpdate( false );
        }
    }
    #endregion

    #region Properties

    public enum JumpStyle
    {
        Linear = 0,
        Bracketed,
        SingleForce
    }

    #endregion

    #region Variables
    /// <summary>
    /// The maximum slope is used on terrain so it know's what the max slope should be. There might be cases where you might want to
    /// climb a bit harder or easier or not at all.
    /// </summary>
    public float MaximumSlope = 55.0f;
    
    /// <summary>
    /// The controller provides the controls that allow the player to move around the world.
    /// </summary>
    private IEnvironmentController controller = new JoystickAndJoystickMobileController();
    
    /// <summary>
    /// Sensitivity of the controller.
    /// </summary>
	public float sensitivity = 1.0f;
	
    /// <summary>
    /// Turning speed on the ground.
    /// </summary>
	public float turnSpeed = 150.0f;

    /// <summary>
    /// Turning speed in the air.
    /// </summary>
    public float turnAirSpeed = 75.0f;

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="PlayerController"/> use auto run.
    /// </summary>
    /// <value><c>true</c> if use auto run; otherwise, <c>false</c>.</value>
    public bool useAutoRun = true;
    
    /// <summary>
    /// The amount of time before the player starts autorunning.
    /// </summary>
    public float runAfterMS = 1600f;

    /// <summary>
    /// The slow run speed.
    /// </summary>
    public float slowRunSpeed = 30f;


    /// <summary>
    /// The forward walking speed.
    /// </summary>
    public float forwardWalkingSpeed = 13f;
    
    /// <summary>
    /// The backward walk speed.
    /// </summary>
    public float backwardWalkSpeed = 13f;
    
    /// <summary>
    /// The sideways walk speed.
    /// </summary>
    public float sidewaysWalkSpeed = 13f;

    /// <summary>
    /// The run speed.
    /// </summary>
    public float runSpeed = 40.0f;
    
    /// <summary>
    /// A height that the player can step up.
    /// </summary>
    public float stepHeight = 0.8f;

    /// <summary>
    /// The collision multiplier factor applied in detenctive collision for.
    /// </summary>
    public float collisionFactor = 2.0f;

    /// <summary>
    /// The friction of the ground when the player is walking.
    /// </summary>
    public float groundFriction = 0.99f;
    
    /// <summary>
    /// The air friction the slows down the player when in the air.
    /// </summary>
    public float airFricition = 0.5f;

    /// <summary>
    /// The style of jump that should be used.
    /// </summary>
    public JumpStyle jumpStyle = JumpStyle.SingleForce;
    
    /// <summary>
    /// The jump force constant that is applied for the jump.
    /// </summary>
    public float jumpForceConstant = 200.0f;

    /// <summary>
    /// How long a the jump force is applied with the bracket jump style
    /// </summary>
    public float jumpTimeLow = 0.3f;
    
    /// <summary>
    /// How long a the jump force is applied with the bracket jump style
    /// </summary>
    public float jumpTimeMed = 0.4f;
    
    /// <summary>
    /// How long a the jump force is applied with the bracket jump style
    /// </summary>
    public float jumpTimeHigh = 0.5f;

    /// <summary>The speed added when jumping if you're running.</summary>
    public float jumpForwardSpeed = -1f;
    
    public GameObject model;
    
    /// <summary>
    /// The layers the player collides with. Useful for turning off collision.
    /// </summary>
    public LayerMask colliderLayers = new LayerMask();

    public Vector3 bounds = Vector3.one;
    public float pitch = 6.0f;
    public float colliderBounciness = 0.15f;

    Vector3 mPreviousPosition = Vector3.zero;

    private GameObject mAudioGO = null;

    private float mRadius = 1.0f;

    private Vector3 mVelocity = Vector3.zero;
    private Vector3 mSavedVelocity = Vector3.zero;
    private float mJumpTime = -100;
    private bool mEnableMovement = true;


    private static bool mShouldBePaused = false;
    private static bool mAlreadyPaused = false;
    private float mTimeStartedWalking = -100.0f;
    private bool mReadyToMove = true;
    private Vector3 lastMovementDirection = Vector3.zero;
    private Quaternion lastAvatarRotation = Quaternion.identity;
    private Quaternion lastFullRotation = Quaternion.identity;
    private float mHeelTurnTime = 0.0f;
    public static bool mIgnoreInput = false;
    private bool mCursedForwardMovement = false;
    public bool UIPaused = false;
    public bool UIPauseDirty = false;
    // PlayerController instance may get destroyed in a cutscene, dont want to destroy instance.
    public static bool DontDestroy = false;

    PlayerState mPlayerState = PlayerState.Idle;
    int waterLayer;
    
    public bool IsTurning = false;
    public bool isGrounded = false;
    public bool wasGrounded = false;
    public bool isWater = false;
    public bool mJumping = false;
    public bool ignoreVelocity = false;
    public float currentSpeed = 0.0f;
    Collider[] colliders = null;
    #endregion
}
