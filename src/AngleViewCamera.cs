/*
 * Frames a conversation shot of an NPC. OnInit resolves the NPC from the mount object, records the
 * pose of the previously active camera and calls Move. Move computes a target camera pose, either
 * from offsets around the NPC or from an optional NPC_CameraPoint child, then slides that pose
 * sideways until the NPC sits in a narrow screen column and places the player opposite the NPC.
 * When there is no camera point, CheckRaycast tests lines of sight; if any is blocked, it turns
 * the NPC and calls Move again. Update then blends this camera from the saved pose to the target,
 * restores HUD widgets and posts an "AngleViewCameraEnd" notification.
 */
using UnityEngine;

public class AngleViewCamera : CameraScript
{
    public GameObject go;
    public float speed = 0.1f;
    public Vector3 offset;
    public float angleOffset;
    /// <summary>
    /// Yaw step in degrees applied per blocked line-of-sight retry in CheckRaycast; with 30, at
    /// most 12 retries fit under the 360-degree cap.
    /// </summary>
    public float rotationOffset = 30f;

    /// <summary>
    /// Set once the end notification has fired, so Update sends it a single time per framing;
    /// OnInit and Move clear it.
    /// </summary>
    private bool notified = false;
    /// <summary>
    /// Height above the NPC's pivot added to the computed camera position; OnInit zeroes it for
    /// camera-point NPCs and OnClose restores 0.8.
    /// </summary>
    float mCameraHeight = 0.8f;
    private float mCameraAngle;

    private GameObject NPCObject;
    private Vector3 mPlayerRotationTo;
    private Vector3 mPlayerPositionTo;
    private Quaternion mRotationTo;
    private Vector3 mPositionTo;
    private Vector3 mSaveCamPos = Vector3.zero;
    private Quaternion mSaveCamRot;
    /// <summary>
    /// Blend progress, advanced by speed on every Update: from 0 to 1 it interpolates, above 1 it
    /// holds the target, and above 1.6 it triggers the end notification.
    /// </summary>
    private float mPositionTime;
    /// <summary>
    /// Degrees the NPC has been turned by CheckRaycast retries since OnInit; it bounds the
    /// Move/CheckRaycast recursion at 360.
    /// </summary>
    private float mTotalRotation;

    private NPCController mScript;

    /// <summary>
    /// Optional NPC_CameraPoint child; when present it supplies both the camera pose and the
    /// player's spot in place of the offset math.
    /// </summary>
    private Transform mNewCoordinates;

    private void OnEnable()
    {
    }

    public void OnInit()
    {
        NPCObject = go;
        mPositionTime = 0.0f;
        notified = false;
        mTotalRotation = 0.0f;

        // The configured object is expected to be a camera mount, and its parent is the NPC that
        // the rest of the code works on.
        if(NPCObject.GetComponent<NPCCameraMount>() != null)
        {
            NPCObject = NPCObject.transform.parent.gameObject;
        }
        else
        {
            // Without a mount, this resets the offsets and asks the controller to deactivate this
            // camera; the code below still runs with go itself as the NPC.
            OnClose();
            CameraController.Instance.Deactivate(this);
        }
        // This pose is where Update's blend starts and where the real camera is put back after
        // Move's probing.
        mSaveCamPos = CameraController.Instance.activeCamera.transform.position;
        mSaveCamRot = CameraController.Instance.activeCamera.transform.rotation;

        mNewCoordinates = NPCObject.transform.FindChild("NPC_CameraPoint");

        mScript = NPCObject.GetComponent<NPCController>();
        // Falls back to the controller held by a store object component when the NPC has no
        // NPCController of its own.
        if (mScript == null)
        {
            mScript = NPCObject.GetComponent<LDNPCStoreObject>().controller;
        }

        // A camera point replaces the offset math, so every offset and the retry turn step are
        // zeroed.
        if(mNewCoordinates != null)
        {
            offset = Vector3.zero;
            mCameraHeight = 0.0f;
            rotationOffset = 0f;
            angleOffset = 0.0f;
        }

        // Widgets stay hidden until Update finishes the blend and re-enables them.
        HUDManager.Instance.DeactivateWidgets(true);

        Move();
    }

    /// <summary>
    /// Works out mPositionTo and mRotationTo by temporarily moving the active Unity camera, then
    /// puts that camera back, so the only visible motion is Update's blend.
    /// </summary>
    private void Move()
    {
        CalculatePlayer();
        if (mNewCoordinates == null)
        {
            Vector3 newAngle = go.transform.rotation.eulerAngles;
            newAngle.x = mCameraAngle;
            Quaternion newQuaternion = Quaternion.Euler(newAngle);
            // Each q * (v, 0) * inverse(q) product rotates a basis vector by newQuaternion; the x,
            // y and z parts of the result are the rotated forward, right and up axes.
            Quaternion newF = newQuaternion * new Quaternion(Vector3.forward.x, Vector3.forward.y, Vector3.forward.z, 0) * Quaternion.Inverse(newQuaternion);
            Quaternion newR = newQuaternion * new Quaternion(Vector3.right.x, Vector3.right.y, Vector3.right.z, 0) * Quaternion.Inverse(newQuaternion);
            Quaternion newU = newQuaternion * new Quaternion(Vector3.up.x, Vector3.up.y, Vector3.up.z, 0) * Quaternion.Inverse(newQuaternion);
            // The camera yaw sits 225 degrees past the NPC's yaw; for example, an NPC at yaw 90
            // with angleOffset 0 gives a camera yaw of 315.
            float myAngle = go.transform.rotation.eulerAngles.y + 225f + angleOffset;
            mRotationTo = Quaternion.Euler(newQuaternion.eulerAngles.x, myAngle, newQuaternion.eulerAngles.z);
            // offset.x moves along the rotated forward axis, offset.z along right and offset.y
            // along up, all added to the NPC position raised by mCameraHeight.
            Vector3 fVec = new Vector3(newF.x, newF.y, newF.z) * offset.x;
            Vector3 rVec = new Vector3(newR.x, newR.y, newR.z) * offset.z;
            Vector3 uVec = new Vector3(newU.x, newU.y, newU.z) * offset.y;
            mPositionTo = new Vector3(go.transform.position.x, go.transform.position.y + mCameraHeight, go.transform.position.z) + fVec + rVec + uVec;
        }
        else
        {
            // The camera point is a child of the NPC and turns with it, so the NPC is reset to its
            // original rotation before the point is read.
            if (mScript != null && mScript.facePlayer)
            {
                go.transform.rotation = mScript.origInitialLocation.transform.rotation;
            }
            mPositionTo = new Vector3(mNewCoordinates.position.x, mNewCoordinates.position.y, mNewCoordinates.position.z);
            mRotationTo = new Quaternion(mNewCoordinates.rotation.x, mNewCoordinates.rotation.y, mNewCoordinates.rotation.z, mNewCoordinates.rotation.w);
        }
        // The camera is placed at the target so that WorldToScreenPoint below measures where the
        // NPC would appear from there.
        CameraManager.Instance.activeCamera.transform.position = mPositionTo;
        CameraManager.Instance.activeCamera.transform.rotation = mRotationTo;

        Vector3 pos = CameraManager.Instance.activeCamera.GetComponent<Camera>().WorldToScreenPoint(go.transform.position);

        // Slides the camera along its right axis until the NPC's screen x falls between
        // screenRightOffset and screenLeftOffset, halving the step after an overshoot.
        float stepDistance = 0.1f;
        float prevPos = pos.x;
        int loops = 0;

        int screenRightOffset = 240;
        int screenLeftOffset = 250;
        // A nonzero NPC screenOffset, unless its store is open, replaces the default 240 to 250
        // window; for example, width 1280 and screenOffset 0.25 give 315 to 325.
        if (mScript != null && mScript.screenOffset != 0 && !mScript.IsNPCStoreOpen())
        {
            screenRightOffset = (int)(Screen.width * mScript.screenOffset) - 5; //If there is a value, set the right offset to screenOffset - 5
            screenLeftOffset = screenRightOffset + 10; //Leave 10 pixels of space
        }

        // Capped at 100 steps, so the search ends even when the window is never reached.
        while (loops < 100)
        {
            loops++;
            // The NPC is left of the window, so moving the camera left shifts it right on screen;
            // a previous x beyond the window's other edge means the last step overshot, so the
            // step is halved.
            if (pos.x < screenRightOffset)
            {
                if (prevPos > screenLeftOffset)
                {
                    stepDistance /= 2;
                }
                Vector3 oldTo = mPositionTo;
                Vector3 oldPos = pos;
                mPositionTo -= CameraManager.Instance.activeCamera.transform.right.normalized * stepDistance; //Because Unity 4.3 no longer sets Camera.main until the last camera renders.
                CameraManager.Instance.activeCamera.transform.position = mPositionTo;
                pos = CameraManager.Instance.activeCamera.GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
                // A step that would push the NPC off screen is undone, and the next try uses half
                // the distance.
                if ((int)pos.x < 0 || (int)pos.x > Screen.width)
                {
                    mPositionTo = oldTo;
                    pos = oldPos;
                    stepDistance /= 2;
                }
                prevPos = pos.x;
            }
            else if (pos.x > screenLeftOffset)
            {
                // Mirror of the branch above for an NPC right of the window; arriving from below
                // the window halves the step.
                if (prevPos < screenRightOffset)
                {
                    stepDistance /= 2;
                }
                Vector3 oldTo = mPositionTo;
                Vector3 oldPos = pos;
                mPositionTo += CameraManager.Instance.activeCamera.transform.right.normalized * stepDistance; //Because Unity 4.3 no longer sets Camera.main until the last camera renders.
                CameraManager.Instance.activeCamera.transform.position = mPositionTo;
                pos = CameraManager.Instance.activeCamera.GetComponent<Camera>().WorldToScreenPoint(go.transform.position);
                if ((int)pos.x < 0 || (int)pos.x > Screen.width)
                {
                    mPositionTo = oldTo;
                    pos = oldPos;
                    stepDistance /= 2;
                }
                prevPos = pos.x;
            }
            else
            {
                // The NPC is inside the window, so mPositionTo is final.
                break;
            }
        }
        
        // Puts the active camera back; the search result lives only in mPositionTo.
        CameraManager.Instance.activeCamera.transform.position = mSaveCamPos;

        CameraScript baseCamera = CameraController.Instance.activeCamera;
        // Copies lens settings from the previously active camera, so the switch keeps its field of
        // view, ortho size and range.
        fov = baseCamera.fov;
        orthoSize = baseCamera.orthoSize;
        range = baseCamera.range;

        if (UIManager.Instance != null)
        {
            view = UIManager.Instance.centerFrameRec;
        }

        // This camera starts at the saved pose, so Update's blend begins where the previous camera
        // was.
        transform.rotation = mSaveCamRot;
        transform.position = mSaveCamPos;
        // With a camera point, the player is placed there and a facePlayer NPC turns toward the
        // player on the ground plane. Otherwise CheckRaycast checks sight lines and either places
        // the player or retries.
        if (mNewCoordinates != null)
        {
            MovePlayer();
            Vector3 playerDistance = PlayerController.Instance.transform.position - go.transform.position;
            playerDistance.y = 0.0f;
            Quaternion newRot = Quaternion.LookRotation(playerDistance);
            if (mScript != null && mScript.facePlayer)
            {
                go.transform.rotation = newRot;
            }
        }
        else
        {
            CheckRaycast();
        }
        // Turns a facePlayer NPC toward the camera target while keeping its previous x rotation;
        // this replaces the rotation set above.
        if (mScript != null && mScript.facePlayer)
        {
            float oldRot = go.transform.rotation.eulerAngles.x;
            go.transform.LookAt(mPositionTo);
            Vector3 lookAt = go.transform.rotation.eulerAngles;
            lookAt.x = oldRot;
            go.transform.eulerAngles = lookAt;
        }
        notified = false;
    }

    public void OnClose()
    {
        mNewCoordinates = null;
        mCameraHeight = 0.8f;
        rotationOffset = 30f;
    }

    /// <summary>
    /// Progress advances per frame, not per second: with speed 0.1 the blend spans about 10 frames,
    /// and the end notification comes about 6 frames after that.
    /// </summary>
    private void Update()
    {
        if(mPositionTime >= 0.0f && mPositionTime <= 1.0f)
        {
            mPositionTime += speed;
            Vector3 newPosition = Vector3.Slerp(mSaveCamPos, mPositionTo, mPositionTime);
            transform.position = newPosition;
            transform.rotation = Quaternion.Slerp(mSaveCamRot, mRotationTo, mPositionTime);
        }
        // Past 1 the pose is held exactly at the target while the counter keeps rising toward the
        // notification threshold.
        if(mPositionTime > 1.0f)
        {
            mPositionTime += speed;
            transform.position = mPositionTo;
            transform.rotation = mRotationTo;
        }
        // Fires only once per framing, because notified stays true until the next Move.
        if (mPositionTime > 1.6f && !notified)
        {
            HUDManager.Instance.DeactivateWidgets(false);
            notified = true;
            NotificationService<AngleViewCamera>.Notify("AngleViewCameraEnd", this);
        }
    }

    /// <summary>
    /// Casts four lines against the controller camera's culling mask without the NPC, Avatar and
    /// NPCSyncPlayer layers. One runs from the camera target to the player spot raised 0.1; three
    /// run from the NPC to the player spot at the centre, right and left of a band one capsule
    /// radius wide and raised by that radius. Any hit counts as blocked.
    /// </summary>
    private void CheckRaycast()
    {
        bool hasHit = false;
        RaycastHit hit;
        int cullingMask = CameraController.Instance.GetComponent<Camera>().cullingMask & ~(1 << RaycastLayer.NPC) & ~(1 << RaycastLayer.Avatar) & ~(1 << RaycastLayer.NPCSyncPlayer);
        if (Physics.Linecast(mPositionTo, mPlayerPositionTo + new Vector3(0f, 0.1f, 0f), out hit, cullingMask))
        {
            hasHit = true;
        }
        // A radius of 0, when the player has no CapsuleCollider, collapses the side lines onto the
        // centre line.
        float radius = 0;
        CapsuleCollider coll = PlayerController.Instance.gameObject.GetComponent<CapsuleCollider>();
        if (coll != null)
        {
            radius = coll.radius;
        }
        if (Physics.Linecast(go.transform.position + Vector3.up * radius, mPlayerPositionTo - PlayerController.Instance.gameObject.transform.forward * radius + Vector3.up * radius, out hit, cullingMask))
        {
            hasHit = true;
        }
        Vector3 rightPos = PlayerController.Instance.gameObject.transform.right * radius + Vector3.up * radius;
        if (Physics.Linecast(go.transform.position + rightPos, mPlayerPositionTo + rightPos, out hit, cullingMask))
        {
            hasHit = true;
        }

        Vector3 leftPos = -PlayerController.Instance.gameObject.transform.right * radius + Vector3.up * radius;
        if (Physics.Linecast(go.transform.position + leftPos, mPlayerPositionTo + leftPos, out hit, cullingMask))
        {
            hasHit = true;
        }

        // When blocked, this turns the NPC by rotationOffset and recomputes through Move, which
        // calls back here, until the view is clear or 360 degrees are used. The turn reaches the
        // NPC only when facePlayer is set, but the total grows either way.
        if (hasHit && mTotalRotation < 360.0f)
        {
            Vector3 newRot = go.transform.rotation.eulerAngles;
            newRot.y += rotationOffset;
            mTotalRotation += rotationOffset;
            if (mScript != null && mScript.facePlayer)
            {
                go.transform.rotation = Quaternion.Euler(newRot);
            }
            Move();
        }
        else
        {
            // Clear, or out of turns: the player goes to the spot computed in CalculatePlayer.
            MovePlayer();
        }
    }

    /// <summary>
    /// Without a camera point, the player goes 1.25 units in front of the NPC at the player's own
    /// current height, at yaw NPC yaw + 180 so the two face each other; for example, NPC yaw 30
    /// gives player yaw 210.
    /// </summary>
    private void CalculatePlayer()
    {
        float playerRayDistance = 1.25f;
        if (mNewCoordinates == null)
        {
            mPlayerPositionTo = go.transform.position + go.transform.forward * playerRayDistance;
            mPlayerPositionTo.y = PlayerController.Instance.transform.position.y;
            mPlayerRotationTo = PlayerController.Instance.transform.rotation.eulerAngles;
            mPlayerRotationTo.y = go.transform.rotation.eulerAngles.y + 180;

        }
        else
        {
            if (mScript != null && mScript.facePlayer)
            {
                go.transform.rotation = mScript.origInitialLocation.transform.rotation;
            }
            mPlayerPositionTo = new Vector3(mNewCoordinates.position.x, mNewCoordinates.position.y, mNewCoordinates.position.z);
            mPlayerRotationTo = new Vector3(mNewCoordinates.rotation.eulerAngles.x, mNewCoordinates.rotation.eulerAngles.y, mNewCoordinates.rotation.eulerAngles.z);
        }
    }

    private void MovePlayer()
    {
        // The height comes from FindTerrain, so the player stands on whatever surface lies under
        // the spot.
        PlayerController.Instance.transform.position = new Vector3(mPlayerPositionTo.x, FindTerrain(mPlayerPositionTo), mPlayerPositionTo.z);
        PlayerController.Instance.transform.rotation = Quaternion.Euler(mPlayerRotationTo);
    }

    /// <summary>
    /// Casts from 1 unit above to 5 units below the point, ignoring the NPCSyncPlayer and Avatar
    /// layers, and returns the first hit's height; with no hit it keeps the input y.
    /// </summary>
    private float FindTerrain(Vector3 pos)
    {
        RaycastHit hitTerrain;
        int cullingMask = CameraManager.Instance.activeCamera.cullingMask & ~(1 << RaycastLayer.NPCSyncPlayer) & ~(1 << RaycastLayer.Avatar);
        if (Physics.Linecast(pos + Vector3.up * 1f, pos + Vector3.down * 5f, out hitTerrain, cullingMask))
        {
            return hitTerrain.point.y;
        }
        return pos.y;
    }
}
