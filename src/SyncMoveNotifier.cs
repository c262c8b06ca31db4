/*
 * Sends the local player's movement to the sync server. Update compares position, rotation and
 * velocity with the last values sent. When something has changed, it picks an update interval from
 * SyncManager based on whether the player is grounded and whether they rotated. SendMoveUpdate
 * then sends position, velocity, rotation and animation rotation, and stores them as the new
 * baseline. Parenting to a platform switches to local coordinates and announces the platform by
 * its path. Jumps, 180 turns and emotes go out as separate notifications.
 */
using UnityEngine;
using System.Collections.Generic;

public class SyncMoveNotifier : MonoBehaviour
{
    /// <summary>
    /// A change counts only once position moves, or velocity changes, by more than 0.05 since the
    /// last update that was sent.
    /// </summary>
    private const float MOVE_THRESHOLD = 0.05f;
    private const float VELOCITY_THRESHOLD = 0.05f;


    /// <summary>
    /// Interval between sends; it is also sent in the velocity's t field, multiplied by 1000.
    /// </summary>
    private float mUpdateInterval;

    private Timer mTimer;
    private Quaternion mPreviousRotation;
    private Vector3 mPreviousPosition;
    private Vector3 mPreviousVelocity;

    /// <summary>
    /// mTimer reading at the last send, compared in Update against mUpdateInterval.
    /// </summary>
    private float mLastUpdateTime;

    bool posChanged = false;
    bool rotChanged = false;
    bool velChanged = false;

    private bool mOnPlatform = false;   //keeping track, since transform.parent will likely never be null
	
    void Start()
    {
        mPreviousPosition = GetPosition();
        mPreviousRotation = GetRotation();
        mPreviousVelocity = GetComponent<Rigidbody>().velocity;

        mTimer = new Timer();
        mTimer.Arm();

        mLastUpdateTime = 0.0f;

        // OnDestroy removes this same listener.
        NotificationService<Emote>.AddListener("PlayerEmote", new CallbackDelegate<Emote>(DoingEmote));
    }

    void OnDestroy()
    {
        mTimer = null;
        NotificationService<Emote>.RemoveListener("PlayerEmote", new CallbackDelegate<Emote>(DoingEmote));
    }

    public static bool readyToSync = false;

    void Update()
    {
        // Nothing is sent until readyToSync becomes true and a PlayerController exists.
        if (readyToSync == false || PlayerController.Instance == null)
        {
            return;
        }

        // While airborne, the change checks are skipped and the jump interval is always used, so
        // updates keep going out during a jump even when nothing differs.
        if(true == PlayerController.Instance.isGrounded)
        {
            posChanged = false;
            rotChanged = false;
            velChanged = false;

            if( (GetPosition () - mPreviousPosition).magnitude > MOVE_THRESHOLD )
            {
                posChanged = true;
            }
            // Rotation has no threshold of its own beyond Unity's quaternion comparison.
            if(GetRotation () != mPreviousRotation)
            {
                rotChanged = true;
            }
            if ((GetComponent<Rigidbody>().velocity - mPreviousVelocity).magnitude > VELOCITY_THRESHOLD)
            {
                velChanged = true;
            }
            // With nothing changed, the timer check is never reached, so a grounded player
            // standing still sends nothing.
            if( posChanged == false && rotChanged == false && velChanged == false)
            {
                // nothing changed no need to update
                return;
            }
            // For example, walking straight sets only posChanged and uses lessUpdateValue, while
            // turning, or a velocity change without movement, uses moreUpdateValue.
            if(posChanged == true && rotChanged == false)
            {
                // player moved, but didn't rotate .. send an update less often
                mUpdateInterval = SyncManager.Instance.lessUpdateValue;
            }
            else
            {
                // player rotated .. send updates more often
                mUpdateInterval = SyncManager.Instance.moreUpdateValue;
            }
        }
        else
        {
            mUpdateInterval = SyncManager.Instance.jumpUpdateValue; // spammo time for jumping
        }

        // Sends happen only after mTimer has advanced more than the interval since the last send,
        // so changes made between sends are included in the next one.
        if (mTimer.Time - mLastUpdateTime > mUpdateInterval)
        {
            SendMoveUpdate(false);
        }
	}
	
	public void ParentToPlatform(Transform platform)
	{
        string fullPath;
        // A platform carrying an LDScript supplies its own path; any other platform gets its path
        // from Tools.
        LDScript script = platform.GetComponent<LDScript>();
        if (script != null)
        {
            fullPath = script.GetGameObjectPath();
        }
        else
        {
            fullPath = Tools.GetGameObjectPath(platform.gameObject);           
        }
        // Set before notifying, so later position, rotation and animation-rotation reads treat the
        // player as being on this platform.
        mOnPlatform = true;
        SyncManager.Instance.SyncActionNotify(null, null, null, "PlayerTransformParent", fullPath, null, null, true, false, null, null);		  	
	}

	public void UnParentPlatform()
	{
        mOnPlatform = false;
		SyncManager.Instance.SyncActionNotify(null, null, null, "PlayerTransformUnParent", string.Empty, null, null, false, true, null, null);
	}

	public void SendMoveUpdate(bool log)
	{
        // Outside a building, nothing is sent and the baseline is kept, so Update keeps seeing the
        // change.
        if (ZoneManager.Instance.isInBuilding == false) return;

        Vector3 pos = GetPosition();
        Vector3 velocity = GetComponent<Rigidbody>().velocity;
        Quaternion rot = GetRotation();

        List<GSFPosition> list = new List<GSFPosition>();
        GSFPosition gsfPos = AffinityConversion.ToAffinityPosition(pos);
        // Position goes out with t 0; velocity carries the interval in milliseconds, so an
        // interval of 0.25 gives 250.
        gsfPos.t = 0;
        GSFPosition gsfVel = AffinityConversion.ToAffinityPosition(velocity);
        gsfVel.t = (int)(mUpdateInterval * 1000);
        list.Add(gsfPos);
        list.Add(gsfVel);

       
        GSFQth gsfRot = new GSFQth();
        gsfRot = AffinityConversion.ToAffinityQth(rot);

        Quaternion animRot;
        // mOnPlatform separates platforms announced through ParentToPlatform from any other parent
        // the player has.
        if ((null != gameObject.transform.parent) && (mOnPlatform == false))
        {
            // on (external) platform, we override the animation rotation with a default "identity".
            // the overall rotation of the player is override by the platform.
            animRot = Quaternion.identity;
        }
        else
        { 
            // otherwise, we just take the "real" animation rotation.
            animRot = PlayerController.Instance.AnimationGameObject.transform.rotation;
        }

        GSFQth gsfAnimRot = new GSFQth();
        gsfAnimRot = AffinityConversion.ToAffinityQth(animRot);

		
        if (log)
        {
            Debugger.Log(
                "SENDING UPDATE. Pos("+gsfPos.x+","+gsfPos.y+","+gsfPos.z+")" +
                " Vel("+gsfVel.x+","+gsfVel.y+","+gsfVel.z+","+gsfVel.t+")" +
                " Rot("+gsfRot.w+","+gsfRot.x+","+gsfRot.y+","+gsfRot.z+")",
                Color.yellow);
        }

        SyncManager.Instance.SyncServerNotify(new GSFMoveNotify(list, gsfRot, gsfAnimRot, 0, null, null));

		// The baseline is stored only after a send, so Update measures change since the last sent
		// state and not since the last frame; slow drift builds up until it crosses a threshold.
		mLastUpdateTime = mTimer.Time;
		mPreviousPosition = pos;
		mPreviousRotation = rot;
		mPreviousVelocity = velocity;
	}

	void OnJump(float jumpForce)
	{
		// The jump force is sent in its string form.
		SyncManager.Instance.SyncActionNotify(null, null, null, "Jump", jumpForce.ToString(), null, null, false, false, null, null);
	}

    void On180(bool left)
    {
        // The turn is sent as a fixed "180" value, and the left flag is not included.
        SyncManager.Instance.SyncActionNotify(null, null, null, "180", "180", null, null, false, false, null, null);
    }

    void DoingEmote(Emote emote)
    {
        if (ZoneManager.Instance.isInBuilding == false) return;

        // eventID and targetOID stay 0 and null; only snoOID is filled in, when the current target
        // has a SyncMoveController.
        short eventID = 0;
        GSFOID targetOID = null;
        GSFOID snoOID = null;

        if (PlayerController.target != null && PlayerController.target.GetComponent<SyncMoveController>() != null)
        {
            SyncMoveController target = PlayerController.target.GetComponent<SyncMoveController>();
            snoOID = target.oid;
        }
		
        GSFEmoteNotify notify = new GSFEmoteNotify(targetOID, eventID, snoOID, emote.name, null, null);
        SyncManager.Instance.SyncServerNotify(notify);
    }

    /// <summary>
    /// Local values while on a platform keep rotation and position relative to it; otherwise world
    /// values are used.
    /// </summary>
    Quaternion GetRotation()
    {
        if (mOnPlatform == true)
        {
            return gameObject.transform.localRotation;
        }
        else
        {
            return gameObject.transform.rotation;
        }
    }

    Vector3 GetPosition()
    {
        if (mOnPlatform == true)
        {
            return gameObject.transform.localPosition;
        }
        else
        {
            return gameObject.transform.position;
        }
    }
}
