using UnityEngine;

// Synchronized movement of remote players
public class SyncMoveController : MonoBehaviour
{
    /// <summary>
    /// Animation, input and thresholds all use horizontal velocity; vertical speed never counts.
    /// </summary>
    private const float VELOCITY_IDLE_THRESHOLD = 0.04f;    // walk animation is disabled when velocity is under this value
    private const float TELEPORT_THRESHOLD = 10.0f;         // if distance between new position of player is greater than this value, player will be teleported instead of moving
    private const float JUMP_TIMEOUT = 8.0f;                // timeout for a jump. After jumping takes more than 8 seconds, we assume that the jump was "stuck" and finish the jump animation

    /// <summary>
    /// Shared by every remote player: whether blob shadow projectors are shown.
    /// </summary>
    public static bool blob = false;
    static public float playerMass = 1.0f;

    public Transform syncContainer;
    public GSFOID oid = null;


    private RaycastHit[] hits;
    
    private float mRunSpeed = 4;

    private Timer mMoveTimer = null;        // timer for move interpoloation
    private Timer mJumpTimer = null;        // timer for detecting a stuck jump

    private CharacterAnimations mCharAnim = null;
    private Animation mAnimationObject;
    
    private Vector3 mStartPosition;         // interpolation start 
    private Vector3 mEndPosition;           // interpolation end
    private Vector3 mCalulatedPosition;     // current interpolated position
    private Quaternion mStartRotation;      // interpolation start rotation
    private Quaternion mEndRotation;        // interpolation end rotation
    private Quaternion mCalulatedRotation;  // calculated interpolation rotation

    private Quaternion mStartAnimRotation;  // anim interpolation start rotation
    private Quaternion mEndAnimRotation;    // anim interpolation end rotation
    private Quaternion mCalculatedAnimRotation; //calculated interpoldation rotation

    private Vector3 mHorizontalVelocity;    // speed in x,z plane

    /// <summary>
    /// Kept so a jump queued in the air can be replayed with the same force on landing.
    /// </summary>
    private float mJumpForce = 0;           // save force of jump for requed jumps
    private bool mIdling = false;           // is player idling?
    private bool mAnimating = false;        // action animation
    private bool mJumping = false;          // is player jumping?
    private bool mQueueJump = false;        // queue jumps while airborne and executed with the original force (when falled)
    private bool mMoving = false;           // is player moving?
    /// <summary>
    /// Counts current contacts with the collision mask; a value of 0 means airborne.
    /// </summary>
    private int mNumGrounded;               // num touched objects
    public bool mAnimationEnabled;          // status of the animation components

    public string attachedObject = string.Empty; //should only be != string.Empty if we have a swf attached
	Transform mNewParent;

    public float RunPercent
    {
        get
        {
            // Fraction of run speed, clamped to 0..1; e.g. 2 m/s over 4 gives 0.5.
            float runPercent = (GetComponent<Rigidbody>().velocity.magnitude / mRunSpeed);
            runPercent = Mathf.Clamp(runPercent, 0.0f, 1.0f);
            return runPercent;
        }
    }

	public Animation animationObject
	{
		get { return mAnimationObject; }
	}
	
	
    void OnDestroy()
    {
        if (syncContainer != null)
        {
            Destroy(syncContainer.gameObject);
        }
    }

    void Update()
    {
        if (mMoveTimer != null)                                                                 // the timer is started within an move notification, e.g. player moved
        {                                  
            // A TotalTime of 0 would divide by zero, so that case snaps straight to the end
            // values.
            if (mMoveTimer.Elapsed == false && mMoveTimer.TotalTime != 0.0f)                    // timer still running, but check timer corectness, prevent division by zero
            {
                // Fraction of the interval elapsed; e.g. 100 ms left of 400 gives 0.75.
                float i = (mMoveTimer.TotalTime - mMoveTimer.TimeLeft) / mMoveTimer.TotalTime;

                // interpolate position
                mCalulatedPosition = mStartPosition + (mEndPosition - mStartPosition) * i;

                // interpolate rotation
                mCalulatedRotation = Quaternion.Lerp(mStartRotation, mEndRotation, i);

                // interpolate animation rotation
                mCalculatedAnimRotation = Quaternion.Lerp(mStartAnimRotation, mEndAnimRotation, i);
            }
            else
            {
                // end interpolation (0% or 100%) and destroy timer
                mCalulatedPosition = mEndPosition;
                mCalulatedRotation = mEndRotation;
                mCalculatedAnimRotation = mEndAnimRotation;
                // Dropping the timer stops the block from overriding the position until the next
                // move notify.
                mMoveTimer = null;
            }

            // relax movement
            mHorizontalVelocity = Vector3.zero; // set the zero, so x,z are zero if both are 0
            // Adds the rigidbody's own x/z drift so motion carries on between updates.
            mHorizontalVelocity.x = GetComponent<Rigidbody>().velocity.x;
            mHorizontalVelocity.z = GetComponent<Rigidbody>().velocity.z;

            // keep height position from rigidbody, else movement is bumpy
            mCalulatedPosition.y = GetPosition().y;

            // add horizontal movement 
            mCalulatedPosition += mHorizontalVelocity * Time.deltaTime;

            SetPosition(mCalulatedPosition);
            SetRotation(mCalulatedRotation);

			
			// smoothly interpolate the animation direction
			if (FindCharacterAnimation() != null)
        	{
				FindCharacterAnimation().transform.rotation = mCalculatedAnimRotation;
			}
        }
        
        
        // Ends a jump that never reached ground contact within JUMP_TIMEOUT.
        if (mJumpTimer != null && mJumpTimer.Elapsed)               // jump over timeout
        {
            Debugger.Log("mJumpTimer.Elapsed:EndJump");
            EndJump();
        }

        // check idle
        if (mHorizontalVelocity.magnitude < VELOCITY_IDLE_THRESHOLD && mAnimating == false && mJumping == false)
        {
            mIdling = true;
        }

        // check movement
        if (mHorizontalVelocity.magnitude >= VELOCITY_IDLE_THRESHOLD && mAnimating == false && mJumping == false && mQueueJump == false)
        {
            if (mMoving == false)
            {
                mMoving = true;
                mIdling = false;
                if (FindCharacterAnimation() != null)
                {
                    FindCharacterAnimation().OnWalk();
                }
            }
            else if (FindCharacterAnimation() != null)
            {
                // speed up the run animation when moving faster than the run speed
                float speed = mHorizontalVelocity.magnitude;
                // Above run speed the animation speeds up 0.3 for each extra run speed; e.g. 6 m/s
                // gives 1.15, capped at 1.5.
                float animSpeed = 1.0f + (speed > mRunSpeed ? 0.3f * (speed - mRunSpeed) / mRunSpeed : 0.0f);
                animSpeed = Mathf.Clamp(animSpeed, 1.0f, 1.5f);
                FindCharacterAnimation().OnSlowRun(animSpeed);
            }
        }
        else if (mAnimating == false)
        {
            mMoving = false;
            if (mJumping == false)
            {
                mIdling = true;
            }
        }

        if (mIdling == true && FindCharacterAnimation() != null)
        {
            FindCharacterAnimation().Idle();
        }

        // stop sliding
        if (mJumping == false && mMoving == false && mIdling == true && mNumGrounded > 0 && mQueueJump == false)
        {
            // when on the ground and idle, raise friction to stop sliding
            GetComponent<Rigidbody>().drag = 100;
        }
        else
        {
            // reduce friction to normal
            GetComponent<Rigidbody>().drag = 0;
        }
    }
    
    void OnCollisionEnter(Collision theCollision)
    {
        if (RaycastLayer.IsInLayerMask(theCollision.gameObject, RaycastLayer.playerCollisionMask))
        {
            mNumGrounded++;
            // Only the first contact (count going 0 to 1) counts as a landing.
            if (mNumGrounded - 1 == 0)
            {
                EndJump();
            }
        }
    }

    void OnCollisionExit(Collision theCollision)
    {
        if (RaycastLayer.IsInLayerMask(theCollision.gameObject, RaycastLayer.playerCollisionMask))
        {
            // Relies on enter and exit staying paired; the count is never clamped.
            mNumGrounded--;
        }
    }

    public void ChangePlatformParent(Transform parent)
    {
        mNewParent = parent;
    }

    /// <summary>
    /// Must run before any move; it renames the model using oid, which has to be set first.
    /// </summary>
    public void Init(Quaternion animationRotation)
    {
        // get animation object from base model
        Animation animation = gameObject.GetComponent<Animation>();

        if (animation == null)
        {
            animation = gameObject.GetComponentInChildren<Animation>();
        }
        if(animation)
        animation.name = "playerAnimation" + oid.ToLong();

        mAnimationObject = animation;
        if (FindCharacterAnimation() != null)
        {
            FindCharacterAnimation().animationObject = animation;
            FindCharacterAnimation().transform.rotation = animationRotation;
        }

        // init
        GetComponent<Rigidbody>().drag = 0;
        // Changes the collider's material instance, which raises friction for this player only.
        GetComponent<Collider>().material.staticFriction = 1.0f;
        GetComponent<Collider>().material.dynamicFriction = 1.0f;

		// Until ChangePlatformParent is called, the player stays in syncContainer.
		mNewParent = syncContainer;
    }

    public void MoveSyncPlayer(Vector3 position, Vector3 velocity, Quaternion rotation, Quaternion animationRotation, float interval, bool onPlatform)
    {
        // attach a sync remote player to a NPC platform
        if (transform.parent != mNewParent)
        {
            transform.parent = mNewParent;
        }

        // if remote player is already on a game world platform (e.g. NPC swf), a personal sync platform,
        // we just set the sync remote player on the same platform, we don't need the synced push movement (they're the same push effect)
        if(onPlatform == true && transform.parent == syncContainer)
        {
            return;
        }

        Vector3 l = this.GetPosition() - position;

        // Over 10 units away, interpolating would look like sliding, so the player jumps there
        // directly.
        if (l.magnitude > TELEPORT_THRESHOLD)       // player far away? let's mowe him to the future directly
        {
            Teleport(position);
        }
        else // move it the regular way
        {
            mStartPosition = GetPosition();
            mEndPosition = position;
            mStartRotation = GetRotation();
            mEndRotation = rotation;

            if (GetComponent<Rigidbody>().isKinematic == false) // only update velocities for dynamic rigidbodies, else we get a warning
            {
                // Only x/z come from the sender; y keeps local gravity and jump motion.
                Vector3 BlahTest = new Vector3(velocity.x, GetComponent<Rigidbody>().velocity.y, velocity.z);
                GetComponent<Rigidbody>().velocity = BlahTest;
            }

            // Needs CharacterAnimations present; unlike other callers this does no null check.
            mStartAnimRotation = FindCharacterAnimation().transform.rotation;
            mEndAnimRotation = animationRotation;
            // Interpolation lasts one send interval, in ms, matching how often the sender sends.
            mMoveTimer = new Timer((int)(interval * 1000));
        }
    }

    public float PlayItemAction(string animationName)
    {
        mAnimating = true;
        mIdling = false;

        if (FindCharacterAnimation() != null)
        {
            FindCharacterAnimation().OnAnimation(animationName);
            AnimationClip clip = FindCharacterAnimation().animationObject.GetClip(animationName);
            if (clip != null)
                return clip.length;
        }
        // 0 when the clip or animation is missing; callers use this length as the action duration.
        return 0;
    }

    public void StopItemAction()
    {
        mAnimating = false;
        mIdling = true;
    }

    public void Jump(float jumpForce)
    {
        mJumpForce = jumpForce;

        // In the air, the jump is only queued and EndJump replays it on landing.
        if (mNumGrounded == 0) //in air
        {
            mQueueJump = true;
            return;
        }

        // stop other animations
        mQueueJump = false;
        mIdling = false;
        mMoving = false;
        mJumping = true;

        mJumpTimer = new Timer((int)(JUMP_TIMEOUT * 1000));

        // init
        GetComponent<Rigidbody>().drag = 0;

        // calc jump force over mass
        float force = (jumpForce / GetComponent<Rigidbody>().mass) * Time.fixedDeltaTime;
        GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, force, GetComponent<Rigidbody>().velocity.z);

        if (FindCharacterAnimation() == null)
        {
			Debugger.LogError("Couldn't get characater animation object");
            return;
        }

        // start animation
        FindCharacterAnimation().OnJump();
    }

    public void Turn180(bool left)
    {
        FindCharacterAnimation().On180(left);
    }

    public void DoEmote(string name, long oid)
    {
        // An empty name cancels the emote state, including any pending jump timeout.
        if (name == string.Empty)
        {
            mIdling = false;
            mMoving = false;
            mJumping = false;
            mJumpTimer = null;
        }
        else
        {
            EmoteController controller = gameObject.GetComponent<EmoteController>();
            if (controller != null)
            {
                controller.DoEmote(name, false, oid);
                mIdling = false;
            }
            else    //We shouldnt be hitting this... Emotes are coded into the player gameObject, this is a remote player...
            {
                Debug.LogError("Sync PLAYER DOES NOT HAVE EMOTE CONTROLLER");
            }
        }

    }

    public void EnableAnimation(bool enable)
    {
        if (mAnimationObject == null) return;

        // mAnimationEnabled is only updated when the state actually changes.
        if (mAnimationObject.enabled != enable)
        {
			mAnimationObject.enabled = enable;
            mAnimationEnabled = enable;
        }
    }

    public void Display(bool enable)
    {
        int layerID = RaycastLayer.NPCSyncPlayer;

        if (enable == false)
        {
            layerID = RaycastLayer.Hidden;
        }

        // The layer is worked out first, but nothing is changed without an animation object.
        if (mAnimationObject == null) return;
        if (this.gameObject == null) return;

        Renderer[] renderers = mAnimationObject.GetComponentsInChildren<Renderer>();
        foreach (Renderer r in renderers)
        {
            if (r.gameObject == null) continue;
            r.gameObject.layer = layerID;
        }

        if (this.gameObject.transform == null) return;
        for (int i = 0; i < this.gameObject.transform.GetChildCount(); i++)
        {
            Transform child = this.gameObject.transform.GetChild(i);
            GameObject childObj = child.gameObject;
            if (childObj == null) continue;

            // The shadow is shown only if blob is set and the player is not hidden.
            if (childObj.name == "blob shadow projector")
            {
                childObj.active = blob;
                if (blob == true) childObj.layer = layerID;
                if (childObj.layer == RaycastLayer.Hidden) childObj.active = false;
            }
        }

        EntityName en = this.gameObject.GetComponent<EntityName>();
        if (en != null)
            en.visible = enable;
    }

    /// <summary>
    /// Zeroes vertical speed, clears jump state, then replays a queued jump with the saved force.
    /// </summary>
    private void EndJump()
    {
        if (GetComponent<Rigidbody>().isKinematic == false) // only update velocities for dynamic rigidbodies
        {
            GetComponent<Rigidbody>().velocity = new Vector3(GetComponent<Rigidbody>().velocity.x, 0, GetComponent<Rigidbody>().velocity.z);
        }
        mJumping = false;
        mJumpTimer = null;
        FindCharacterAnimation().OnLanding();
        if (mQueueJump == true)
        {
            Jump(mJumpForce);
        }
    }

    /// <summary>
    /// Cached on first find; stays null, and is searched again, while no child has the component.
    /// </summary>
    private CharacterAnimations FindCharacterAnimation()
    {
        if (mCharAnim == null)
        {
            mCharAnim = gameObject.GetComponentInChildren<CharacterAnimations>();
        }
        return mCharAnim;
    }

    private void Teleport(Vector3 pos)
    {
        TeleportationSmoke.Instance.DisplayOtherPlayer(GetPosition());
        SetPosition(pos);
        TeleportationSmoke.Instance.Display(pos);
    }

    /// <summary>
    /// Local space under a platform and world space under syncContainer, to match what the sender
    /// sends.
    /// </summary>
    Quaternion GetRotation()
    {
        if (transform.parent != syncContainer)
        {
            return gameObject.transform.localRotation;
        }
        else
        {
            return gameObject.transform.rotation;
        }
    }

    void SetRotation(Quaternion rot)
    {
        if (transform.parent != syncContainer)
        {
            gameObject.transform.localRotation = rot;
        }
        else
        {
            gameObject.transform.rotation = rot;
        }
    }

    Vector3 GetPosition()
    {
        if (transform.parent != syncContainer)
        {
            return gameObject.transform.localPosition;
        }
        else
        {
            return gameObject.transform.position;
        }
    }

    void SetPosition(Vector3 pos)
    {
        if (transform.parent != syncContainer)
        {
            gameObject.transform.localPosition = pos;
        }
        else
        {
            gameObject.transform.position = pos;
        }
    }
}
