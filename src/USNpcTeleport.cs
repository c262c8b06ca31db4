/*
 * Teleports the player to a target NPC in timed stages driven by OnUpdate. A click disables mouse
 * clicking, sets the static Active flag, shows smoke, pauses the player and starts a timer. After
 * 0.25 s, avatars are hidden from the main camera, and after 1 s the base teleport runs. When the
 * base class reports a loaded object, smoke shows again and the timer restarts in unhide mode,
 * which shows avatars again after 0.75 s. Active and clicking are restored by "DoneTeleporting",
 * or by OnDestroy if destroyed after hiding but before the unhide phase.
 */
using UnityEngine;

public class USNpcTeleport : USTeleport
{
    public GSFNPC targetNpc
    {
        get { return mTargetNpc; }
        set { mTargetNpc = value; }
    }

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // Disabled clicking also blocks re-entry, because a started teleport keeps it off until
        // the teleport finishes.
        if (Mouse.Instance.clickingEnabled == false)
        {
            return;
        }

        if (mTargetNpc != null)
        {
            Mouse.Instance.clickingEnabled = false;
            Active = true;
            
            mHidden = false;
            mUnhide = false;
            mStartTime = Time.time;

            // test for the target zone being loaded
            bool loadMap = (ZoneManager.Instance.currentZone == null || mTargetNpc.zoneId != ZoneManager.Instance.currentZone.zone.oid);
            
            if (loadMap)
            {
                RewardSequenceAsyncManager.Instance.StopSequence();
            }
            
            USRelationshipPanel.Instance.TogglePanelVisible(loadMap);
            
            TeleportationSmoke.Instance.Display(PlayerController.Instance.transform.position);
            USPausePlayer.PausePlayer();            
        }    
    }
	
    public override void OnUpdate(bool dimensionsChanged)
    {        
        // A mStartTime of 0 means idle, and every stage that ends the timed phase sets it back to
        // 0.
        if (mStartTime > 0f)
        {
            float elapsedTime = (Time.time - mStartTime);
            
            // The stages are checked from latest to earliest, so only one fires per call. For
            // example, at 0.3 s the avatars hide, and at 1.1 s the teleport runs.
            if (elapsedTime > 1f && !mUnhide)
            {
                mStartTime = 0;
                
                USTeleport.npc = mTargetNpc;

                base.OnMouseClick(KeyCode.None, Vector2.zero);

                USResumePlayer.ResumePlayer();

                // don't want to re-enable the mouse if it isn't going to load anything
                if (ZoneManager.Instance.currentZone != null && mTargetNpc.zoneId == ZoneManager.Instance.currentZone.zone.oid)
                {
                    Mouse.Instance.clickingEnabled = true;
                }
            }
            else if (elapsedTime > 0.75f && mUnhide)
            {
                mStartTime = 0;
                
                // Masking with 31 keeps the shift inside the 32-bit layer mask; OR sets the avatar
                // layer bit, and the AND with the complement below clears it.
                CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << (RaycastLayer.Avatar & 31);
            }
            else if (elapsedTime > 0.25f && !mHidden && !mUnhide) 
            {
                mHidden = true;
                
                CameraController.Instance.GetComponent<Camera>().cullingMask &= ~(1 << (RaycastLayer.Avatar & 31));
            }
        }    
    }

    public override void OnDestroy()
    {
        // Shows avatars again if destroyed while they are hidden, whether during the unhide wait
        // or after the hide stage but before the unhide phase.
        if (mStartTime > 0f && mUnhide)
        {
            CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << (RaycastLayer.Avatar & 31);
        }
        else if (mHidden && !mUnhide)
        {
            CameraController.Instance.GetComponent<Camera>().cullingMask |= 1 << (RaycastLayer.Avatar & 31);
            Active = false;
            Mouse.Instance.clickingEnabled = true;
        }
    }

    protected override void HandleGOLoaded(string path, object gameObject, object param)
    {
        // The listener is in place before the base handler runs, so it also catches a notification
        // sent from there.
        NotificationService<bool>.AddListener("DoneTeleporting", DoneTeleporting);
        
        base.HandleGOLoaded(path, gameObject, param);
        
        TeleportationSmoke.Instance.Display(PlayerController.Instance.transform.position);
        
        mStartTime = Time.time;
        mUnhide = true;
    }

    private void DoneTeleporting(bool notFinished)
    {
        // Removing itself means each teleport handles only one "DoneTeleporting" notification.
        NotificationService<bool>.RemoveListener("DoneTeleporting", DoneTeleporting);
        
        Active = false;
        Mouse.Instance.clickingEnabled = true;
    }

    private bool mHidden = false;
    private bool mUnhide = false;
    
    private float mStartTime = 0f;

    public static bool Active
    {
        get { return mActive; }
        set { mActive = value; }
    }

    private GSFNPC mTargetNpc = null;

    private static bool mActive = false;
}
