/*
 * Runs an intro camera move that frames a target object and places the player in front of it.
 * OnInit pauses the player, UI and mini-game, freezes the player's rigidbody, saves the current
 * camera pose and hides the Avatar layer, then calls Move. Move computes a target camera pose,
 * either from offsets around the target or from its "NPC_CameraPoint" child. It slides that pose
 * sideways until the target sits at a set fraction of screen width, and in the offset case
 * CheckRaycast re-aims until lines of sight are clear. Update blends from the saved pose to the
 * target and sends "IntorAngleCameraEnd" once; OnClose undoes the pauses and the culling change.
 */
using UnityEngine;

public class IntroAngleCamera : CameraScript
{
	public GameObject go;
	public Vector3 offset;
	public float angleOffset;

    private Quaternion mSaveCamRot;									//original camera rotation
    private Vector3 mPlayerRotationTo;								//player look direction
    private Vector3 mPlayerPositionTo;								//player position
	public Quaternion mRotationTo;
	public Vector3 mPositionTo;
	private float mPositionTime = 0;
    private float mTotalRotation = 0;								

    public float speed = 0.1f;
    public float rotationOffset = 30;
    private Transform mNewCoordinates;

    private float mCameraAngle;
    private int mCullingMask;
    private bool notified = false;

    private Vector3 mSaveCamPos = Vector3.zero;

    private float screenOffset = 0.23f;
    private float mCameraHeight = 0.8f; 

    /// <summary>
    /// Static, so it is shared by every instance; OnInit assigns it and OnClose re-enables it.
    /// </summary>
    private static PlayerController mPC = null;

    public static PlayerController playerController
    {
        get
        {
            return mPC;
        }
    }

    void Start()
    {
        OnInit();   
    }

    public void OnInit()
    {
        PlayerController.isPaused = true;
        PlayerController.IsUIPaused = true;
        MiniGameManager.Instance.IsPaused = true;


        // A higher animation layer takes priority over lower ones, so this idle clip overrides
        // whatever the player was playing.
        Animation anim = PlayerController.Instance.gameObject.GetComponentInChildren<Animation>();
        anim["idle002"].layer = 3;
        anim.Play("idle002", AnimationPlayMode.Stop);
        
        mPC = PlayerController.Instance;
        
        GameObject playerGO = mPC.gameObject;
        // Zeroing velocity and making the body kinematic stops physics from moving the player
        // while Move places it; OnClose turns kinematic off again.
        if (playerGO.GetComponent<Rigidbody>())
        {
            playerGO.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 0);
            playerGO.GetComponent<Rigidbody>().isKinematic = true;
        }

        // Everything after this dereferences go, so a target object must be found here.
        if (go == null)
        {
            go = GameObject.Find("Bloom_parent");
        }
        // This saved pose is where Update's blend starts, and Move puts the camera back to it
        // after its trial placements.
        mSaveCamPos = CamController.GetCurrentCamera().transform.position;
        mSaveCamRot = CamController.GetCurrentCamera().transform.rotation;

        offset = new Vector3(1.6f, -0.4f, 0.1f);
        angleOffset = -15;
        mNewCoordinates = go.transform.FindChild("NPC_CameraPoint");

        // A camera point supplies an exact pose, so the offsets, height and re-aim step are
        // zeroed.
        if (mNewCoordinates != null)
        {
            offset = Vector3.zero;
            mCameraHeight = 0;
            rotationOffset = 0;
            angleOffset = 0;
        }

        mPositionTime = 0; 
        mTotalRotation = 0;

        // The mask is saved before the Avatar bit is cleared so OnClose can restore it exactly.
        mCullingMask = CamController.GetCurrentCamera().GetComponent<Camera>().cullingMask;
        CamController.GetCurrentCamera().GetComponent<Camera>().cullingMask &= ~(1 << RaycastLayer.Avatar); 


        IntroArrow ia = FindObjectOfType(typeof(IntroArrow)) as IntroArrow;
        if (ia != null)
        {
            ia.MakeInvisible();
        }

        Move();
    }

    /// <summary>
    /// Places the camera at the target pose for trial projections, adjusts mPositionTo, restores
    /// the camera position, then positions the player and turns go toward the camera.
    /// </summary>
    private void Move()
    {
        CalculatePlayer();

        if (mNewCoordinates == null)
        {
            // Keeps go's yaw and roll but replaces its pitch with mCameraAngle.
            Vector3 euler = go.transform.rotation.eulerAngles;
            euler.x = mCameraAngle;
            Quaternion q = Quaternion.Euler(euler);

            // Multiplying q by a pure quaternion (v, 0) and by q's inverse rotates v by q, giving
            // go's forward, right and up axes under the new pitch.
            Quaternion qForward = q * new Quaternion(Vector3.forward.x, Vector3.forward.y, Vector3.forward.z, 0) * Quaternion.Inverse(q);
            Quaternion qRight = q * new Quaternion(Vector3.right.x, Vector3.right.y, Vector3.right.z, 0) * Quaternion.Inverse(q);
            Quaternion qUp = q * new Quaternion(Vector3.up.x, Vector3.up.y, Vector3.up.z, 0) * Quaternion.Inverse(q);

            // Example: go yaw 0 with angleOffset -15 gives camera yaw 0 + 225 - 15 = 210.
            float ny = go.transform.rotation.eulerAngles.y + 225 + angleOffset;

            mRotationTo = Quaternion.Euler(q.eulerAngles.x, ny, q.eulerAngles.z  );

            // offset.x moves along forward, offset.z along right and offset.y along up. With the
            // defaults (1.6, -0.4, 0.1) and height 0.8, the camera ends up 1.6 forward, 0.1 right
            // and 0.4 above go's position.
            Vector3 offsetzZ = new Vector3(qForward.x, qForward.y, qForward.z) * offset.x;
            Vector3 offsetzX = new Vector3(qRight.x, qRight.y, qRight.z) * offset.z;
            Vector3 offsetzY = new Vector3(qUp.x, qUp.y, qUp.z) * offset.y;
            mPositionTo = new Vector3(go.transform.position.x, go.transform.position.y + mCameraHeight, go.transform.position.z) + offsetzZ + offsetzX + offsetzY;
        }
        else
        {
            mPositionTo = new Vector3(mNewCoordinates.position.x, mNewCoordinates.position.y , mNewCoordinates.position.z);
            mRotationTo = new Quaternion(mNewCoordinates.rotation.x, mNewCoordinates.rotation.y , mNewCoordinates.rotation.z, mNewCoordinates.rotation.w);
        }

        CamController.GetCurrentCamera().transform.position = mPositionTo;
        CamController.GetCurrentCamera().transform.rotation = mRotationTo;

        Vector3 dot = CamController.GetCurrentCamera().GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
        float speed = 0.1F;
        float lastLine = dot.x;
        int counter = 0;

        int minScreenOffset = 240;
        int maxScreenOffset = 250;

        // Example: Screen.width 1000 gives a target band of 225 to 235 pixels for the target's
        // screen x.
        if (screenOffset != 0)
        {
            minScreenOffset = (int)(Screen.width * screenOffset) - 5;
            maxScreenOffset = minScreenOffset + 10;
        }

        // Slides the camera along its right axis for at most 100 steps until the target's screen x
        // falls inside the band.
        while (counter < 100)
        {
            counter++;
            if (dot.x < minScreenOffset)
            {
                // Crossing from one side of the band to the other halves the step, so the position
                // closes in on the band instead of oscillating.
                if (lastLine > maxScreenOffset)
                {
                    speed = speed / 2;
                }

                // remember last position
                Vector3 old = mPositionTo;
                Vector3 olddot = dot;

                mPositionTo -= CamController.GetCurrentCamera().transform.right.normalized * speed;
                CamController.GetCurrentCamera().transform.position = mPositionTo; 
                dot = CamController.GetCurrentCamera().GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
                // A step that pushes the target off screen is undone and retried with half the
                // step.
                if ((int)dot.x < 0 || (int)dot.x > Screen.width)
                {
                    mPositionTo = old;
                    dot = olddot;
                    speed = speed / 2;
                }
                lastLine = dot.x;
            }
            else if (dot.x > maxScreenOffset)
            {
                if (lastLine < minScreenOffset)
                {
                    speed = speed / 2;
                }

                // remember last position
                Vector3 old = mPositionTo;
                Vector3 olddot = dot;

                mPositionTo += CamController.GetCurrentCamera().transform.right.normalized * speed;
                CamController.GetCurrentCamera().transform.position = mPositionTo; 
                dot = CamController.GetCurrentCamera().GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
                if ((int)dot.x < 0 || (int)dot.x > Screen.width)
                {
                    mPositionTo = old;
                    dot = olddot;
                    speed = speed / 2;
                }
                lastLine = dot.x;
            }
            else
            {
                break;
            }
        }

        // Only the position is restored here; the camera goes back to its saved pose and Update
        // animates it toward mPositionTo.
        CamController.GetCurrentCamera().transform.position = mSaveCamPos; 
         
        // Copies the lens settings from the camera's CameraScript, adding one with its defaults if
        // the camera has none.
        CameraScript oldstats = CamController.GetCurrentCamera().gameObject.GetComponent<CameraScript>();
        if (oldstats != null)
        {
            fov = oldstats.fov;
            orthoSize = oldstats.orthoSize;
            range = oldstats.range;
        }
        else
        {
            oldstats = CamController.GetCurrentCamera().gameObject.AddComponent<CameraScript>();
            fov = oldstats.fov;
            orthoSize = oldstats.orthoSize;
            range = oldstats.range;
        }

        if (UIManager.Instance != null)
        {
            view = UIManager.Instance.centerFrameRec;
        }

        // Cleared so the end notification is sent once per Move; CheckRaycast may call Move again.
        notified = false;
        transform.rotation = mSaveCamRot;
        transform.position = mSaveCamPos;
        if (mNewCoordinates == null)
        {
            CheckRaycast();
        }
        else
        {
            MovePlayer();
            Vector3 a = mPC.transform.position - go.transform.position;
            a.y = 0;
            Quaternion n = Quaternion.LookRotation(a);
            go.transform.rotation = n;
        }

        // Turns go toward the camera target on yaw while keeping its previous pitch.
        float saveX = go.transform.rotation.eulerAngles.x;
        go.transform.LookAt(mPositionTo);
        Vector3 lookAngles = go.transform.rotation.eulerAngles;
        lookAngles.x = saveX;
        go.transform.eulerAngles = lookAngles;

        // Briefly puts the camera at the target pose so cla records where its npc will appear on
        // screen, then restores the saved pose.
        CameraLookAt cla = FindObjectOfType(typeof(CameraLookAt)) as CameraLookAt;
        if (cla != null)
        {
            CamController.GetCurrentCamera().transform.position = mPositionTo;
            CamController.GetCurrentCamera().transform.rotation = mRotationTo;
            cla.screenOffset = cla.camera.WorldToScreenPoint(cla.npc.transform.position);
            CamController.GetCurrentCamera().transform.position = mSaveCamPos;
            CamController.GetCurrentCamera().transform.rotation = mSaveCamRot;
        }

       
    }
    void OnDestroy()
    {
        OnClose();
    }

    /// <summary>
    /// Also called from OnDestroy, so the pauses and culling mask are undone whenever this
    /// component goes away.
    /// </summary>
    public void OnClose()
    {
        CamController.GetCurrentCamera().GetComponent<Camera>().cullingMask = mCullingMask;
        PlayerController.isPaused = false;
        PlayerController.IsUIPaused = false; 
        MiniGameManager.Instance.IsPaused = false;
        
        if (mPC != null)
        {
            mPC.enabled = true;
        }


        if (PlayerController.Instance != null)
        {
            GameObject playerGO = PlayerController.Instance.gameObject;
            if (playerGO.GetComponent<Rigidbody>())
            {
                playerGO.GetComponent<Rigidbody>().isKinematic = false;
            }
        }

        IntroArrow ia = FindObjectOfType(typeof(IntroArrow)) as IntroArrow;
        if (ia != null)
        {
            ia.MakeVisible();
        }
    }

	/// <summary>
	/// With speed 0.1 per frame, the blend reaches the target after about ten frames. The pose then
	/// holds there, and the notification fires once mPositionTime passes 1.6, about six frames
	/// later.
	/// </summary>
	void Update () {

      
        if (mPositionTime >= 0 && mPositionTime <= 1.0f)
        {
            mPositionTime += speed;

            // Slerp treats positions as vectors from the origin, so the path is an arc rather than
            // a straight line.
            Vector3 v = Vector3.Slerp(mSaveCamPos, mPositionTo, mPositionTime);
            transform.position = v;

            transform.rotation = Quaternion.Slerp(mSaveCamRot, mRotationTo, mPositionTime);
        }
      
        if (mPositionTime > 1.0f)
        {
            mPositionTime += speed;
            transform.position = mPositionTo;
            transform.rotation = mRotationTo;
        }

        if (mPositionTime > 1.6f && notified == false)
        {
            NotificationService<bool>.Notify("IntorAngleCameraEnd", true);
            notified = true;
        }
		
	}

    /// <summary>
    /// Casts four lines that ignore the NPC, Avatar and NPCSyncPlayer layers. One runs from the
    /// camera target to the player spot, and three run from go to the player spot through the
    /// centre, right and left of the player's sphere radius.
    /// </summary>
    void CheckRaycast()
    {
        bool anyCollisions = false;
        RaycastHit hit;

        int orig = CamController.GetCurrentCamera().GetComponent<Camera>().cullingMask;
        int mask = orig & ~(1 << RaycastLayer.NPC) & ~(1 << RaycastLayer.Avatar) & ~(1 << RaycastLayer.NPCSyncPlayer);
        if (Physics.Linecast(mPositionTo, mPlayerPositionTo + new Vector3(0, 0.1f,0), out hit, mask ))
        {
            anyCollisions = true;
        }

        float playerRadius = 0;
        SphereCollider sp = mPC.gameObject.GetComponent<SphereCollider>();
        if (sp != null)
        {
            playerRadius = sp.radius;
        }

        // The player-side end is pulled back by the radius along the player's forward, and both
        // ends are raised by the radius.
        if (Physics.Linecast(go.transform.position + Vector3.up * playerRadius, mPlayerPositionTo - (mPC.gameObject.transform.forward * playerRadius) + Vector3.up * playerRadius, out hit, mask ))
        {
            anyCollisions = true;
        }


        Vector3 rightoffset = mPC.gameObject.transform.right * playerRadius + Vector3.up * playerRadius;
        if (Physics.Linecast(go.transform.position + rightoffset, mPlayerPositionTo + rightoffset, out hit, mask))
        {
            anyCollisions = true;
        }

        Vector3 leftoffset = -mPC.gameObject.transform.right * playerRadius + Vector3.up * playerRadius;
        if (Physics.Linecast(go.transform.position + leftoffset, mPlayerPositionTo + leftoffset, out hit ,mask))
        {
            anyCollisions = true;
        }

        // Any hit turns go by rotationOffset and recomputes through Move, which calls this again.
        // With the default 30 degrees, that allows up to 12 turns before mTotalRotation reaches
        // 360 and the player is placed anyway.
        if (anyCollisions && mTotalRotation < 360)
        {
            Vector3 euler = go.transform.rotation.eulerAngles;
            euler.y += rotationOffset;
            mTotalRotation += rotationOffset;
            go.transform.rotation = Quaternion.Euler(euler);
            Move();
        }
        else
        {
            MovePlayer();
        }
    }


    /// <summary>
    /// Without a camera point, the player spot is 1.25 units in front of go at the player's current
    /// height, facing back toward go (yaw + 180). With a camera point, it takes that point's
    /// position and rotation.
    /// </summary>
    private void CalculatePlayer()
    {
        if (mNewCoordinates == null)
        {
            mPlayerPositionTo = go.transform.position + go.transform.forward * 1.25f;
            mPlayerPositionTo.y = (mPC.transform.position.y);
            mPlayerRotationTo = mPC.transform.rotation.eulerAngles;
            mPlayerRotationTo.y = go.transform.rotation.eulerAngles.y + 180;
        }
        else if(mNewCoordinates != null)
        {
            mPlayerPositionTo = mNewCoordinates.position; 
            mPlayerPositionTo.y = (mPC.transform.position.y);
            mPlayerRotationTo = new Vector3(mNewCoordinates.rotation.eulerAngles.x, mNewCoordinates.rotation.eulerAngles.y, mNewCoordinates.rotation.eulerAngles.z);
        }
    }

    /// <summary>
    /// The height comes from FindTerrain, so the player is dropped onto whatever surface lies under
    /// the target spot.
    /// </summary>
    private void MovePlayer()
    {
        mPC.transform.position = new Vector3(mPlayerPositionTo.x, FindTerrain(mPlayerPositionTo), mPlayerPositionTo.z);
        mPC.transform.rotation = Quaternion.Euler(mPlayerRotationTo);
    }

    /// <summary>
    /// Searches from 1 unit above pos to 5 below. For pos.y 10, that covers 11 down to 5 and falls
    /// back to 10 if nothing is hit.
    /// </summary>
    private float FindTerrain(Vector3 pos) 
    {
        RaycastHit hit;

        if (Physics.Linecast(pos + Vector3.up, pos + Vector3.down * 5, out hit, CamController.GetCurrentCamera().cullingMask & ~(1 << RaycastLayer.NPCSyncPlayer) & ~(1 << RaycastLayer.Avatar)))
        {
            return hit.point.y;
        }
        return pos.y;
    }
}
