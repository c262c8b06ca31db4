using UnityEngine;

/// <summary>
/// Start reads the Rigidbody and the collider bounds, so both components must exist on this object;
/// RequireComponent keeps them from being removed.
/// </summary>
[RequireComponent(typeof(Rigidbody)), RequireComponent(typeof(CapsuleCollider))]
public abstract class CharacterMiniGame : Controller
{
    public float horizontal_speed;
    public float jump_height;
    public float air_control;

    public bool double_jump_enabled;
    public float double_jump_height;

    public float max_ground_speed;
    public float max_air_speed;
    public float max_air_speed_through_air_control;

    public Transform cloud_effect;
	public float velocity_threshold_for_cloud_effect = 3.0f;

	public AudioClip walk_sound;
	public AudioClip jump_sound;
	public AudioClip collision_sound;
	
	/// <summary>
	/// The ground probe reaches collider height divided by this value below the pivot. For example,
	/// a 2 unit tall collider with the default 4 probes 0.5 units down.
	/// </summary>
	public float grounded_spherecast_divisor = 4.0f;
	
	public LayerMask adjecantObjectDetectionLayerMask;


    protected Transform this_transform;
    protected Rigidbody this_rigidbody;
    protected Collider this_collider;

    protected float grounded_spherecast_length;
    protected float grounded_spherecast_radius;
    protected bool grounded;

	protected RaycastHit ground_hit;
	protected Vector3 temp_velocity;


    //---------EXTENSION SPECIFIC-----------
    protected bool double_jump_ready = true;



    /// <summary>
    /// Runs at the end of Start, after the cached components and probe sizes are set, so subclasses
    /// can use them here.
    /// </summary>
    protected abstract void Initialize();
    /// <summary>
    /// Its result becomes the x of a cast direction in IsMovingAgainstObject, so it should be -1, 0
    /// or 1.
    /// </summary>
    protected abstract int getWantedMovementDirectionX();
	
	

	/**
	*	Invoked when this GameObject hits a collider
	*	Alows the option to play a sound or spawn an 
	*	effect here without overriding this method.
	*/
	protected virtual void OnCollisionEnter (Collision col)
	{
        // The collision sound plays on every contact. Only the cloud effect depends on impact
        // speed.
        PlayCollisionSound();

        // contacts[0] is read only for impacts faster than the threshold. The effect's up axis is
        // turned to match the contact normal.
        if (col.relativeVelocity.magnitude > velocity_threshold_for_cloud_effect)
        {
            ContactPoint contact = col.contacts[0];
            Quaternion pRot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;

            SpawnCollisionEffect(pos, pRot);
        }
	}





    //============================================
    /// <summary>Internal Methods</summary>
    //============================================



    //============================================
    /// <summary>Called initally to get all required components for this script</summary>
    //============================================
    private void Start()
    {
        //store this_transform because it is cheaper to retrieve this as a variable instead of using the expensive
        //getComponent method each time it is needed
        this_transform = transform;

        //retrieve this_rigidbody from this gameobject, this is an expensive method, so we do it once at start
        this_rigidbody = GetComponent<Rigidbody>();
        this_collider = GetComponent<Collider>();


        //we will set up the variables needed for grounded check by spherecasting as this is the most precise and economic way checking for it
        //by only computing the length and radius in the start method, we save perfomance
        grounded_spherecast_length = this_collider.bounds.size.y / grounded_spherecast_divisor;
        // The radius is half the collider width, so the probe is as wide as the body and catches
        // ground under either edge. The side casts reuse the same radius.
        grounded_spherecast_radius = this_collider.bounds.size.x / 2;


        //use this method, to start up player movement
        Initialize();
    }



    //============================================
    /// <summary>is this GameObject touching the ground</summary>
    //============================================
    protected bool IsGrounded()
    {
        // A hit also sets double_jump_ready back to true, so this check is where landing re-arms
        // the double jump.
        if (Physics.SphereCast(	this_transform.position, 
								grounded_spherecast_radius,
		                        -Vector3.up,
		                        out ground_hit,
		                        grounded_spherecast_length))
		{
			double_jump_ready = true;
            return true;
		}
        return false;
    }



    //============================================
    /// <summary>calculate the direction in which the player is moving</summary>
    //============================================
    protected int getMovementDirectionX()
    {
        int x = 0;
        // Gives the sign of the x velocity; a velocity of exactly zero gives 0.
        if (this_rigidbody.velocity.x > 0)
        {
            x = 1;
        }
        else if (this_rigidbody.velocity.x < 0)
        {
            x = -1;
        }

		return x;
    }

    //============================================
    /// <summary>returns true if the player has an object on the left or right</summary>
    //============================================
    protected bool hasAdjacentObject()
    {
        // Starts true and is cleared only when both the left and the right cast miss.
        bool result = true;

        Vector3 direction_toLeft = new Vector3(-1, 0, 0);
        Vector3 direction_toRight = new Vector3(1, 0, 0);

        // The capsule spans from the pivot upward and is swept 1 unit sideways. Only layers in
        // adjecantObjectDetectionLayerMask are tested.
        if (!Physics.CapsuleCast(   transform.TransformPoint(Vector3.zero),
                                    transform.TransformPoint(new Vector3(0, this_collider.bounds.size.y, 0)),
                                    grounded_spherecast_radius, 
                                    direction_toLeft,
                                    out adjacent_object_hitInfo,
                                    1,
                                    (int)adjecantObjectDetectionLayerMask))
        {
            if (!Physics.CapsuleCast(   transform.TransformPoint(Vector3.zero),
		                                transform.TransformPoint(new Vector3(0, this_collider.bounds.size.y, 0)),
		                                grounded_spherecast_radius, 
		                                direction_toRight,
		                                out adjacent_object_hitInfo,
                                        1,
                                        (int)adjecantObjectDetectionLayerMask))
            {
                result = false;
            }
        }


        return result;
    }

/// <summary>
/// Shared by every side cast in both checks, so it holds whatever the last cast wrote.
/// </summary>
protected RaycastHit adjacent_object_hitInfo;
    //============================================
    /// <summary>Check if the playercharacter is moving against an object</summary>
    //============================================
    protected bool IsMovingAgainstObject()
    {
        int movementDirection = getMovementDirectionX();
        int wantedDirection = getWantedMovementDirectionX();

        // Stays true when either the current or the wanted direction is blocked within 1 unit.
        bool result = true;

        Vector3 movementDirectionAsVector = new Vector3(movementDirection, 0, 0);
        Vector3 wantedDirectionAsVector = new Vector3(wantedDirection, 0, 0);

        if (!Physics.CapsuleCast(   transform.TransformPoint(Vector3.zero),
                                    transform.TransformPoint(new Vector3(0, this_collider.bounds.size.y, 0)),
                                    grounded_spherecast_radius, 
                                    movementDirectionAsVector,
                                    out adjacent_object_hitInfo,
                                    1,
                                    (int)adjecantObjectDetectionLayerMask))
        {
            if (!Physics.CapsuleCast(   transform.TransformPoint(Vector3.zero), 
                                        transform.TransformPoint(new Vector3(0, this_collider.bounds.size.y, 0)),
                                        grounded_spherecast_radius, 
                                        wantedDirectionAsVector,
                                        out adjacent_object_hitInfo,
                                        1, 
                                        (int)adjecantObjectDetectionLayerMask))
            {
                result = false;
            }
        }


        return result;
    }








    #region jump and noises

    //============================================
    /// <summary>This player jump</summary>
    //============================================
    protected void Jump()
    {
        PlayJumpSound();

        temp_velocity = this_rigidbody.velocity;
        // Only the vertical speed is replaced, so horizontal momentum carries into the jump.
        // jump_height is applied as an upward speed.
        temp_velocity.y = jump_height;
        this_rigidbody.velocity = temp_velocity;

        // Components on this GameObject receive OnJump. DontRequireReceiver avoids an error when
        // none of them handles it.
        SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
    }
	
	//============================================
    /// <summary>This player jump some which with custom velocity (for Jump Pads etc.)</summary>
    //============================================
    protected void Jump(Vector3 jump_velocity)
    {
		PlayJumpSound();
		
        // Replaces the whole velocity, horizontal included, so the caller fully decides the launch
        // direction.
        this_rigidbody.velocity = jump_velocity;
		
		SendMessage("OnJump", SendMessageOptions.DontRequireReceiver);
    }

    //============================================
    /// <summary>Second jump in the air with the double jump height (only if double jump is enabled)</summary>
    //============================================
    protected void DoubleJump()
    {
        // Clears double_jump_ready, which only IsGrounded sets true again. Unlike Jump, no OnJump
        // message is sent.
        if (!double_jump_enabled) { return; }
        double_jump_ready = false;

        PlayJumpSound();

        temp_velocity = this_rigidbody.velocity;
        temp_velocity.y = double_jump_height;
        this_rigidbody.velocity = temp_velocity;
    }

    //============================================
    /// <summary>Plays the walk sound if defined and not already playing</summary>
    //============================================
    protected void PlayWalkSound()
    {
        // Needs an AudioSource on this object. Nothing starts while any clip is playing, so a
        // running jump sound is not cut off.
        if (!GetComponent<AudioSource>().isPlaying)
        {
            GetComponent<AudioSource>().clip = walk_sound;
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().Play();
        }
    }

    //============================================
    /// <summary>Stops the walk sound if defined and not already playing</summary>
    //============================================
    protected void StopWalkSound()
    {
        // A jump clip that is still playing keeps running; any other playing clip is stopped.
        if (GetComponent<AudioSource>().isPlaying && GetComponent<AudioSource>().clip != jump_sound)
        {
            GetComponent<AudioSource>().Stop();
        }
    }

    //============================================
    /// <summary>Plays the jump sound if defined and not already playing</summary>
    //============================================
    protected void PlayJumpSound()
    {
        if (!jump_sound) { return; }

        // Stops whatever is playing and turns looping off, so the walk loop ends and the jump clip
        // plays once.
        GetComponent<AudioSource>().Stop();
        GetComponent<AudioSource>().loop = false;
        GetComponent<AudioSource>().clip = jump_sound;
        GetComponent<AudioSource>().Play();
    }

    //============================================
    /// <summary>Plays the collision sound (does nothing if sound is not defined)</summary>
    //============================================
    protected void PlayCollisionSound()
    {
        if (!collision_sound) { return; }
        // PlayOneShot plays on top of the current clip, so the walk and jump sounds continue.
        GetComponent<AudioSource>().PlayOneShot(collision_sound);
    }

    #endregion jump and noises


    #region effects

    //============================================
    /// <summary>Spawns the cloud effect on collision if the damn thing is actually defined</summary>
    //============================================
    protected void SpawnCollisionEffect(Vector3 pos)
    {
        
        if (cloud_effect)
        {	
            Instantiate(cloud_effect, pos, this_transform.rotation);
        }
    }

    //============================================
    /// <summary>Spawns the effect at given position with given rotation, does nothing if effectobject is not defined</summary>
    //============================================
    protected void SpawnCollisionEffect(Vector3 pos, Quaternion rot)
    {
        if (cloud_effect)
        {
            Instantiate(cloud_effect, pos, rot);
        }
    }

    #endregion effects


    #region physics

    //============================================
    /// <summary>Slow the body down until it's at maximum movementspeed</summary>
    //============================================
    protected void EnforceHorizontalSpeedLimit()
    {
        if (Mathf.Abs(this_rigidbody.velocity.x) > max_ground_speed)
        {
            temp_velocity = this_rigidbody.velocity;
            if (temp_velocity.x > 0)
            {
                // Sets the speed to 0.1 below the limit and leaves y and z untouched. For example,
                // a limit of 5 and an x of 7 give 4.9.
                temp_velocity.x = max_ground_speed - 0.1f;
            }
            else
            {
                temp_velocity.x = -max_ground_speed + 0.1f;
            }
            this_rigidbody.velocity = temp_velocity;
        }
    }

	//============================================
    /// <summary>Slow the body down until it's at maximum movementspeed while in air</summary>
    //============================================
    protected void EnforceInAirSpeedLimit()
    {
        if (this_rigidbody.velocity.magnitude > max_air_speed)
        {
            // Limits the full 3D speed, vertical included. For example, a limit of 10 and a
            // velocity of (6, 9, 0), length about 10.8, scale to length 9.9.
            this_rigidbody.velocity = Vector3.ClampMagnitude(this_rigidbody.velocity, max_air_speed - 0.1f);
        }
    }

    #endregion



    //============================================
    /// <summary>External Methods</summary>
    //============================================


	public override bool OnInputEvent (bool startEvent, Controller.InputEventType eventType, KeyCode key)
	{
		return false;
	}


}
