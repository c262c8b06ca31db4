/*
 * Third-person follow camera that orbits a point above the player avatar at a dolly distance.
 * DoUpdate runs only while this is the active camera: it turns the avatar's heading and pitch into
 * a target direction, eases mDir, mPos and mDolly toward it, then places the transform at mPos -
 * mDir * mDolly. The mouse methods change mDir or the dolly between frames, and ResetCamera or
 * SetCameraParams re-seed that state from the player or from the current transform. Rays cast from
 * the focus point back toward the camera fade Fadeable blockers or pull the dolly in front of
 * solid ones.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu( "Scripts/Cameras/Player Controller" ) ]

public class PlayerControllerCamera : CameraScript
{

    /// <summary>
    /// When false, the next DoUpdate does nothing except set it back to true, so one frame of
    /// camera movement is skipped.
    /// </summary>
    public static bool doReset = true;

    public float movementSpeed = 10.0f;
    public float rotationSpeed = 3.0f;
    public float dollyMinRange;
    public float dollyMaxRange = 3.4f;
    public float dollyDistance = 4.4f;
    public float defaultDollyDistance = 2.0f;
    public float dollySpeed = 3.0f;
    public float focusHeight = 1.25f;
    public bool allowCameraTiltBasedOnGround = true;
    public float CameraTilt = -0.10f;
    public float maxCameraTiltChange = 0.10f;
    public float cameraTiltByGroundFactor = 0.5f;
    public float cameraTiltMaxDelta = 4.0f;
    public Vector2 deadZone = new Vector3( 100.0f, 50.0f );

    /// <summary>
    /// Current eased distance used to place the transform. dollyDistance, through
    /// desiredDollyDistance, is the target it moves toward.
    /// </summary>
    private float mDolly = 5f;
    /// <summary>
    /// mDir is the camera's look direction and mPos the focus point it orbits. The transform is
    /// placed at mPos - mDir * mDolly.
    /// </summary>
    private Vector3 mDir;
    private Vector3 mPos;
    private float mLastDolly;

    public bool CameraIsResetting;
    internal bool lockPlayerRotation;

    private Vector2 allOriginal = Vector2.zero;
    private Vector2 autoDelta = Vector2.zero;
    private Vector2 maxAutoDelta = new Vector3( 500.0f, 200.0f );

    private Vector3 mSavedRange = Vector3.zero;
    private Vector3 mDirOverride;
    private bool mouseoverride = false;

    private bool mIsRightMouseClickEnabled = true;

    private bool bothMouse;
    private bool mRotateEnabled = true;
    private Vector3 mSavedPosition = Vector3.zero;
    private Vector3 mSavedDirection = Vector3.zero;
    private float movementPercent = 0.0f;

    // constant offsets of camera based on run/walk state
    //
    public float IdleDollyDistance = 2.0f;
    public float WalkDollyDifference = 0.5f;
    public float RunDollyDifference = 1.4f;

    // dolly distance for walking and running
    //
    public float WalkDollyDistance
    {
        get
        {
            // With the field defaults this is 2.0 + 0.5 = 2.5, inside the 0 to 3.4 clamp.
            // RunDollyDistance gives 2.0 + 1.4 = 3.4, exactly dollyMaxRange.
            return Mathf.Clamp( this.IdleDollyDistance + this.WalkDollyDifference,
                                this.dollyMinRange, this.dollyMaxRange );
        }
    }
    public float RunDollyDistance
    {
        get
        {
            return Mathf.Clamp( this.IdleDollyDistance + this.RunDollyDifference,
                                this.dollyMinRange, this.dollyMaxRange );
        }
    }

    public bool isRightMouseClickEnabled
    {
        get
        {
            return this.mIsRightMouseClickEnabled;
        }
        set
        {
            this.mIsRightMouseClickEnabled = value;
        }
    }
    public bool rotateEnabled
    {
        get
        {
            return this.mRotateEnabled;
        }
        set
        {
            // Disabling saves mPos and mDir, and re-enabling restores them, so anything DoUpdate
            // computed in between is discarded. While rotation is disabled, DoUpdate also stops
            // moving the transform.
            if( this.mRotateEnabled != value )
            {
                this.mRotateEnabled = value;

                if( this.mRotateEnabled == true )
                {
                    this.mPos = this.mSavedPosition;
                    this.mDir = this.mSavedDirection;
                }
                else
                {
                    this.mSavedPosition = this.mPos;
                    this.mSavedDirection = this.mDir;
                }
            }
        }
    }

    private Vector3 mLastAvatarPos = Vector3.zero;
    private Vector3 mLastPos = Vector3.zero;
    private Quaternion mLastRot = Quaternion.identity;

    // if dollyDistance != desiredDollyDistance, moves to desired distance
    // these are the hit parameters of the colliders blocking the view
    private RaycastHit[] oldHits = new RaycastHit[0];
    /// <summary>
    /// Fixed at 2 units while FaceCameraOnIdle.zoomIn is set; otherwise dollyDistance clamped to
    /// the dolly range.
    /// </summary>
    private float desiredDollyDistance
    {
        get
        {
            if ( FaceCameraOnIdle.zoomIn )
            {
                return 2f;
            }
            return Mathf.Clamp( dollyDistance, dollyMinRange, dollyMaxRange);
        }
    }

    // layers for detecting sliding camera collision
    //
    private LayerMask colliderLayers = RaycastLayer.cameraCollisionMask;

    // slow down or speed up mouse rotation
    //
    public float sensitivity = 1.0f;

    // default view pitch control
    //
    public Vector2 pitchRange = new Vector2( -25.0f, 25.0f );

    private void OnEnable()
    {
        this.dollyDistance = this.defaultDollyDistance;
        if( this.dollyDistance > this.dollyMaxRange )
        {
            this.dollyDistance = this.dollyMaxRange;
        }
    }

    public override void OnMouseScroll( float delta )
    {
        // Scrolling by +0.5 shortens the target from 3.0 to 2.0. IdleDollyDistance moves the same
        // way, and DoUpdate derives the walking and running distance from it, so the zoom survives
        // movement.
        this.dollyDistance = Mathf.Clamp(this.dollyDistance - delta * 2.0f,
                                         this.dollyMinRange,
                                         this.dollyMaxRange);
        this.IdleDollyDistance = Mathf.Clamp(this.IdleDollyDistance - delta * 2.0f,
                                        this.dollyMinRange,
                                        this.dollyMaxRange);
    }

    
    public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
    }


    public void HandleMouseDelta( Vector2 delta )
    {
        UIManager.Instance.cursor.hide = true;
        // A z of 35 against the scaled delta gives a small rotation: delta.x = 10 with sensitivity
        // 1 makes x = 1, a turn of about 1.6 degrees.
        Vector3 deltaCoordinate = new Vector3( delta.x * 0.1f * sensitivity, -delta.y * 0.1f * sensitivity, 35f );
        Quaternion deltaRot = Quaternion.LookRotation( deltaCoordinate );
        Quaternion currentRot = Quaternion.LookRotation( this.mDir );
        // Applying deltaRot in the frame of the current rotation makes the turn relative to where
        // the camera already looks.
        this.mDir = currentRot * deltaRot * Vector3.forward;
        //"cant go direcly above or below"
        Vector3 euler = Quaternion.LookRotation( this.mDir ).eulerAngles;
        // eulerAngles reports pitch in the range 0 to 360, so 350 becomes -10 before it is clamped
        // to pitchRange, which defaults to -25 to 25.
        euler.x = Mathf.Clamp( euler.x > 180f ? euler.x - 360f : euler.x, this.pitchRange.x, this.pitchRange.y );
        this.mDir = Quaternion.Euler( euler ) * Vector3.forward;
    }

    public void DisableOverride ()
    {
        this.mouseoverride = false;
    }

    /// <summary>
    /// Unlike HandleMouseDelta, this ignores sensitivity and writes mDirOverride. DoUpdate copies
    /// that into mDir every frame until DisableOverride clears mouseoverride, and in that mode the
    /// camera does not follow the avatar's heading.
    /// </summary>
    public void HandleMouseDeltaOverride( Vector2 delta )
    {
        Vector3 deltaCoordinate = new Vector3( delta.x * 0.1f, -delta.y * 0.1f, 35f );
        Quaternion deltaRot = Quaternion.LookRotation( deltaCoordinate );
        Quaternion currentRot = Quaternion.LookRotation( this.mDir );

        this.mDirOverride = currentRot * deltaRot * Vector3.forward;
        this.mouseoverride = true;
        //"cant go direcly above or below"
        Vector3 euler = Quaternion.LookRotation( this.mDirOverride ).eulerAngles;
        euler.x = Mathf.Clamp( euler.x > 180f ? euler.x - 360f : euler.x, this.pitchRange.x, this.pitchRange.y );
        this.mDirOverride = Quaternion.Euler( euler ) * Vector3.forward;
    }

    /// <summary>
    /// Current ground tilt, eased toward its target by AdjustCameraTiltBasedOnGround and kept
    /// between calls.
    /// </summary>
    float curGroundAngle;
    private void AdjustCameraTiltBasedOnGround( ref Vector3 cameraDir )
    {
        if( this.allowCameraTiltBasedOnGround == true )
        {
            PlayerController p = PlayerController.Instance;
            
            if( p == null && IntroAvatarRotator.Instance != null )
            {
                p = IntroAvatarRotator.Instance.mPC;
            }
            
            float dot = 1f;
            if( p.isGrounded )
            {
                // Zero on flat ground when the avatar faces level, and positive or negative on
                // slopes depending on facing. While the avatar is airborne dot stays 1, so the
                // tilt is 0.5, capped to maxCameraTiltChange.
                dot = Vector3.Dot( p.transform.forward, p.groundNormal );
            }

            float cameraTilt = dot * cameraTiltByGroundFactor;

            if( cameraTilt > maxCameraTiltChange )
            {
                // Only the upper bound is applied, so negative tilts are not limited.
                cameraTilt = maxCameraTiltChange;
            }

            // Moves at most cameraTiltMaxDelta / 1000 = 0.004 per call, a step per frame rather
            // than per second. Subtracting the result lowers the direction's y.
            curGroundAngle = Mathf.MoveTowards( curGroundAngle, cameraTilt, cameraTiltMaxDelta * 1 / 1000f );
            cameraDir.y -= curGroundAngle;
        }
    }

    public bool mResetPitch = false;
    public override void DoUpdate()
    {
        if( CameraController.Instance == null ||
            this != CameraController.Instance.activeCamera )
        {
            return;
        }
        if( this.transform == null )
        {
            return;
        }

        if( !doReset )
        {
            doReset = true;
            return;
        }

        // A ResetCamera that found no player is retried every frame until the player exists.
        if( ForceChange || WaitForReset )
        {
            this.ResetCamera();
            ForceChange = false;
        }


        CameraIsResetting = false;


        if( this.mouseoverride == true )
        {
            this.mDir = this.mDirOverride;
        }

        // When PlayerController.Instance is null, the controller held by IntroAvatarRotator is
        // used instead. With neither, nothing below runs.
        PlayerController p = PlayerController.Instance;
        
        if( p == null && IntroAvatarRotator.Instance != null )
        {
            p = IntroAvatarRotator.Instance.mPC;
        }
        

        if( p != null )
        {
            // get avatar position and angle
            //
            Vector3 currentAngle = p.GetCurrentAngle();
            currentAngle.x = p.pitch;
            
            // compute destination pos,dir
            Vector3 camera_dir = Quaternion.Euler( currentAngle ) * Vector3.forward;
            // While lockPlayerRotation is set, the last direction computed before locking is
            // reused, so turning the avatar no longer steers the camera.
            if( lockPlayerRotation )
            {
                camera_dir = mRemebmeredPlayerRotation;
            }
            else
            {
                mRemebmeredPlayerRotation = camera_dir;
            }
            camera_dir.y += CameraTilt;

            Vector3 pos = p.position;
            // The focus point sits at 0.75 of focusHeight times the avatar's bounds height. With
            // focusHeight 1.25 and bounds.y 2, that is 1.875 above p.position.
            pos.y += p.bounds.y * this.focusHeight * 0.75f ;

            float speed = 0;
            float dollySpeed = 0;

            // handle input
            //
            bool lockedMouse = PlayerController.IsUIPaused;


            if( this.bothMouse == true && mouseoverride == false && !lockedMouse )
            {
                this.autoDelta = Mouse.Instance.position - this.allOriginal;

                // slow how quickly view pitches
                //
                autoDelta.y = autoDelta.y / 3.0f;

                // apply dead zone
                //
                float yy = this.autoDelta.y;
                yy = Mathf.Clamp( yy, -this.deadZone.y, this.deadZone.y );
                this.autoDelta.y = this.autoDelta.y - yy;
                this.autoDelta.y = Mathf.Clamp( this.autoDelta.y, -this.maxAutoDelta.y, this.maxAutoDelta.y );

                float xx = this.autoDelta.x;
                xx = Mathf.Clamp( xx, -this.deadZone.x, this.deadZone.x );
                this.autoDelta.x = this.autoDelta.x - xx;
                this.autoDelta.x = Mathf.Clamp( this.autoDelta.x, -this.maxAutoDelta.x, this.maxAutoDelta.x );
                this.HandleMouseDelta( this.autoDelta * .07f );

                speed = 30f;
                this.mResetPitch = false;
            wasMoving = false;
            }
            else if(this.mouseoverride == true || p.cursedForwardMovement)
            {
                // In mouse-override or forced forward movement, the camera keeps its current
                // direction and only the focus point and dolly are eased.
                speed = 30f;
                this.mResetPitch = false;
                wasMoving = false;
            }
            else
            {
                bool isMoving = false;
                // The default movementSpeed of 10 gives 100, so after Clamp01(Time.deltaTime *
                // speed) the focus point snaps to the avatar at any frame time above 0.01 s.
                speed = movementSpeed * 10.0f;
                // At 60 fps with rotationSpeed 3 this is 3 * (1/60) * 3 = 0.15 of the remaining
                // angle per frame.
                float angularSpeed = Mathf.Clamp01( rotationSpeed * Time.deltaTime * 3 );
                float desired = desiredDollyDistance;
                float percent = 0f;

                // With the defaults, a RunPercent of 0.5 gives halfway between 2.0 and 3.4, which
                // is 2.7.
                desired = Mathf.Lerp( IdleDollyDistance, RunDollyDistance, p.RunPercent );

                float target = p.RunPercent;
                // Eases at 0.3 per second, so going from standing to a full run takes about 3.3 s
                // to reach the full downward offset applied below.
                this.movementPercent = Mathf.MoveTowards( this.movementPercent, target, 0.3f * Time.deltaTime );

                // make camera pitch up when moving forward/running
                // pitch down when backing up
                //
                if( p.RunPercent > 0f )
                {
                    isMoving = true;

                    // SetCameraParams zeroes CameraTilt, and the first movement afterwards
                    // restores the -0.10 default.
                    if( CameraTilt == 0f )
                    {
                        CameraTilt = -0.10f;
                    }
                }

                // Set on the frame the avatar stops after moving, which starts the pitch-only
                // ease-back further down.
                if( isMoving == false && wasMoving && PlayerControllerCamera.doReset )
                {
                    mResetPitch = true;
                }
                wasMoving = isMoving;

                // At full movementPercent this lowers camera_dir.y by maxCameraTiltChange, 0.10 by
                // default.
                percent = Mathf.Lerp( 0f, maxCameraTiltChange, this.movementPercent );
                camera_dir.y -= percent;

                // The camera can rise up when the avatar is on the slope
                this.AdjustCameraTiltBasedOnGround(ref camera_dir);

                // only slerp if player playing run anim and turning
                //
                float angleBetweenDesiredAndCurrentCameraPosition = Vector3.Angle(this.mDir, camera_dir);

                // && binds tighter than ||. The camera follows when the rigidbody is moving and
                // the avatar changed position, or the avatar is not idle, or a script interaction
                // is running, or the avatar is turning.
                if( p.gameObject != null &&
                    p.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 0.05f &&
                    this.mLastAvatarPos != p.position ||
                    p.isIdle == false ||
                    LDScriptManager.Instance.playerInteracting == true ||
                    p.IsTurning )
                {
                    // A turning avatar within 15 degrees of the camera is snapped to directly.
                    // Larger gaps, and any movement without turning, are eased by angularSpeed.
                    if( angleBetweenDesiredAndCurrentCameraPosition > 15f ||
                        p.IsTurning == false )
                    {
                        mDir = Vector3.Lerp( mDir, camera_dir, angularSpeed ).normalized;
                    }
                    else
                    {
                        mDir = camera_dir;
                    }
                }
                else if( mResetPitch == true )
                {
                    // Keeps the current horizontal components and blends only the vertical part
                    // back toward the avatar's pitch.
                    Vector3 pm = mDir;
                    pm.y = camera_dir.y;
                    mDir = Vector3.Lerp( mDir, pm, angularSpeed ).normalized;

                    mResetPitch = mDir == pm ? false : true;
                }

                // Stores the walk/run distance as the target, replacing any scroll change to
                // dollyDistance each frame in this mode. Scrolling still persists through
                // IdleDollyDistance.
                dollyDistance = desired;
            }

            // lerp camera view based on speed
            //
            speed = Mathf.Clamp01( Time.deltaTime * speed );
            // Example: speed 30 at dt 0.02 gives 0.6, so 0.6 of the gap is closed this frame.
            dollySpeed = Mathf.Clamp01(Time.deltaTime * this.dollySpeed);
            if( mouseoverride == true)
            {
                // Under mouse override the rates are multiplied by Time.deltaTime again and
                // dollySpeed is left unclamped, so 0.6 at dt 0.02 becomes 0.012.
                speed = Time.deltaTime * speed;
                dollySpeed = Time.deltaTime * this.dollySpeed;
            }

            float desiredDolly = FaceCameraOnIdle.zoomIn ? 2f : desiredDollyDistance;
            if( (this.mPos - pos).magnitude < 0.5f )
            {
                this.mPos = pos;
            }
            else
            {
                this.mPos = Vector3.Lerp( this.mPos, pos, speed );
            }
            this.mDolly = Mathf.Lerp( this.mDolly, desiredDolly, dollySpeed );


            // These compare the transform against values saved before last frame's placement, so
            // they detect the move applied on the previous DoUpdate. Any change triggers a new
            // cast for blockers.
            if( this.mLastRot != this.transform.rotation ||
                this.mLastPos != this.transform.position ||
                this.mLastDolly != this.mDolly ||
                this.ForceChange == true )
            {
                this.ForceChange = false;

                float angle = Quaternion.Angle( this.transform.rotation, this.mLastRot );
                float dist = (this.mLastPos - this.transform.position).magnitude;

                // CameraIsResetting is cleared near the top of each DoUpdate and set here only for
                // a turn over 0.01 degrees or a move over 0.01 units.
                if( angle > 0.01f || dist > 0.01f )
                {
                    this.CameraIsResetting = true;
                }
                
                // check for things blocking view
                //
                RaycastLimitDolly();
            }
            else
            {
                // if no camera change, restore faded objects
                // 
                Fade(this.oldHits);
            }
            this.mLastRot = this.transform.rotation;
            this.mLastPos = this.transform.position;
            this.mLastDolly = this.mDolly;

            // near camera, backface culled range is annoying
            // 
            if( mDolly <= 0.5 )
            {
                // Vector3.zero in mSavedRange means no range is saved. The first close frame
                // stores range and lowers its x to 0.1, and the first far frame puts the stored
                // range back.
                if( mSavedRange == Vector3.zero )
                {
                    mSavedRange = range;
                    range = new Vector3( 0.1f, mSavedRange.y, mSavedRange.z );
                }
            }
            else
            {
                if( mSavedRange != Vector3.zero )
                {
                    range = mSavedRange;
                    mSavedRange = Vector3.zero;
                }
            }

            // validate and update
            //
            if( this.mDir != Vector3.zero && this.mRotateEnabled == true )
            {
                this.transform.rotation = Quaternion.LookRotation( this.mDir );
                this.transform.position = this.mPos - (this.mDir * this.mDolly);
            }


            // Holding the right mouse button turns the avatar to the camera's yaw, with pitch and
            // roll zeroed.
            if( Mouse.Instance.IsButtonDown( KeyCode.Mouse1 ) &&
                this.mIsRightMouseClickEnabled &&
                PlayerController.isPaused == false &&
                p.cursedForwardMovement == false )
            {
                Vector3 euler = this.transform.rotation.eulerAngles;

                euler.x = 0f;
                euler.z = 0f;

                p.rotation = Quaternion.Euler( euler );
            }

            // Saved for next frame's position-changed test in the follow condition.
            this.mLastAvatarPos = p.position;
        }
    }


    
    /// <summary>
    /// Seeds the follow state from wherever the camera already is: the direction comes from its
    /// forward and the dolly from its distance to the player. Tilt and movement easing are cleared.
    /// </summary>
    public void SetCameraParams()
    {
        PlayerController player = PlayerController.Instance;
        Vector3 p = player.position;

        mDir = this.transform.forward;
        mPos = p;
        mDolly = Vector3.Magnitude( mPos - this.transform.position );
        dollyDistance = mDolly;
        CameraTilt = 0f;
        movementPercent = 0f;
    }

    bool WaitForReset = false;
    private Vector3 mRemebmeredPlayerRotation;
    public bool wasMoving = false;

    /// <summary>
    /// Places the camera behind the player at once using the current mDolly, then resets the dolly
    /// target to defaultDollyDistance capped at dollyMaxRange. With no player yet, it sets
    /// WaitForReset and returns, and DoUpdate calls it again next frame.
    /// </summary>
    public void ResetCamera()
    {
        WaitForReset = false;
        PlayerController player = PlayerController.Instance;

        if( player == null )
        {
            WaitForReset = true;
            return;
        }
        Vector3 p = player.position;
        p.y += player.bounds.y * this.focusHeight;
        Vector3 currentAngle = player.GetCurrentAngle();
        currentAngle.x = player.pitch;

        // compute destination pos,dir
        Vector3 cdir = Quaternion.Euler( currentAngle ) * Vector3.forward;
        cdir.y += CameraTilt;
        this.AdjustCameraTiltBasedOnGround(ref cdir);

        mDir = cdir;
        mPos = p;

        // validate and update
        if( mDir != Vector3.zero )
        {
            // LookAt aims at the avatar's root transform, while mDir keeps the computed direction
            // for the next DoUpdate.
            this.transform.LookAt(player.transform.position);
            this.transform.position = mPos - (mDir * mDolly);
        }
        dollyDistance = this.defaultDollyDistance;
        if( dollyDistance > this.dollyMaxRange )
        {
            dollyDistance = this.dollyMaxRange;
        }
    }

    /// <summary>
    /// Casts from a point 0.1 units from mPos toward the camera, back along -mDir for mDolly units.
    /// All hits of the straight ray, plus the first hit of a second ray angled 0.1 downward, are
    /// collected, kept in oldHits and passed to Fade.
    /// </summary>
    private void RaycastLimitDolly()
    {
        RaycastHit[] rch = null;

        // Check if we actually hit something at all...
        //
        if( Physics.Raycast( mPos - (mDir * 0.1f), -mDir, mDolly, (int)this.colliderLayers ) )
        {
            rch = Physics.RaycastAll( mPos - (mDir * 0.1f), -mDir, mDolly, (int)this.colliderLayers );
        }

          
        RaycastHit hit;
        if (Physics.Raycast(mPos - (mDir * 0.1f), -mDir + Vector3.down * 0.1f, out hit, mDolly, (int) colliderLayers))
            {

                List<RaycastHit> hits;
                hits = new List<RaycastHit>();
                
                if (rch != null)
                {
                    hits.AddRange(rch);
                }
                hits.Add(hit);
                rch = hits.ToArray();
            }
        

        // Null when nothing was hit; Fade treats null and empty the same way.
        this.oldHits = rch;

        // if we've hit something fade in front of dolly
        //
        Fade(rch);
    }

    /// <summary>
    /// Each non-trigger hit nearer than mDolly fades the first Fadeable found on its object or
    /// nearest ancestor. A blocker with no Fadeable pulls mDolly in to the hit distance. For the
    /// straight ray, distance is measured from its origin, so the camera then sits 0.1 units in
    /// front of the surface, and later hits beyond the new mDolly are skipped. RaycastAll returns
    /// hits in no guaranteed order.
    /// </summary>
    private void Fade(RaycastHit[] hits)
    {
        if (hits == null || hits.Length == 0)
        {
            return;
        }

        foreach (RaycastHit hit in hits)
        {
            if ((hit.distance < mDolly) && (hit.collider != null) && (hit.collider.isTrigger == false))
            {
                GameObject obj = hit.collider.gameObject;

                Fadeable f = obj.GetComponent<Fadeable>();
                if (f != null)
                {
                    f.StartFading();
                }
                else
                {
                    for (Transform t = obj.transform.parent; t != null; t = t.parent)
                    {
                        f = t.GetComponent<Fadeable>();

                        if (f != null)
                        {
                            f.StartFading();
                            break;
                        }
                    }

                    if (f == null)
                    {
                        mDolly = hit.distance;
                    }
                }
            }
        }
    }
}
