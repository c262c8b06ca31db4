/*
 * Lets the player click an NPC to request a task or start a reward sequence. While the object is
 * visible, it listens to "FrameUpdate". Each frame it tracks whether the player is within the
 * NPC's approachDistance (mIcon), switches the cursor faces over such NPCs, and completes a
 * pending task request. OnMouseDown only records a request (mTaskReqested) for task-type icons.
 * AskTask runs on a later frame update, once the player is grounded. The listener is removed when
 * the object becomes invisible, when it is destroyed, or when the frame update throws.
 */
using System;
using UnityEngine;

public class TriggerNPCAction : MonoBehaviour 
{
	public NPCController script;
	public NPCController clickScript;
	private bool mIcon =false;
	
	private USAWCursor cursorScript;
	
	/// <summary>
	/// The cursor script is resolved only once; if no cursor exists at Start, this component never
	/// changes the cursor faces.
	/// </summary>
	void Start()
	{
		if(UIManager.Instance.cursor != null)
		{
			cursorScript = UIManager.Instance.cursor.GetScript<USAWCursor>();
		}
	}
	
	void OnBecameInvisible()
	{
		NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
	}
	
	void OnBecameVisible()
	{
		NotificationService<float>.AddListener("FrameUpdate", DoUpdate);
	}
	
	void DoUpdate(float tm)
	{
        try
        {
            if (USWorldShopManager.Instance.worldShopOpen)
            {
                return;
            }

            if (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.ZoneMap)
            {
                return;
            }

            if (PlayerController.Instance != null && script != null)
            {
                // Outside approach distance, the icon state clears and the cursor reverts; inside,
                // the state is set. For example, with approachDistance 3 and the player 3.5 away,
                // mIcon becomes false.
                if ((PlayerController.Instance.transform.position - script.transform.position).magnitude > script.approachDistance)
                {
                    if (mIcon)
                    {
                        mIcon = false;
                        if (cursorScript != null)
                        {
                            cursorScript.ResetFaces();
                        }
                    }
                }
                else
                {
                    if (!mIcon)
                    {
                        mIcon = true;
                    }
                }
            }
            
            if (mIcon && cursorScript != null)
            {
                // Any object under the mouse that carries a TriggerNPCAction counts here, not only
                // this one.
                if (Mouse.Instance.gameObjectUnderMouse != null && Mouse.Instance.gameObjectUnderMouse.GetComponent<TriggerNPCAction>() != null)
                {
                    cursorScript.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
                }
                else
                {
                    cursorScript.ResetFaces();
                }
            }

            // The request waits until the player is grounded, and the player's position is stored
            // on the NPC before the task is asked. NPCs with autoTrigger never complete a click
            // request here.
            if (mTaskReqested && PlayerController.Instance != null && PlayerController.Instance.isGrounded && !script.autoTrigger)
            {
                mTaskReqested = false;
                SoundManager.Instance.PlayMapped("Default:onMouseClick", SoundManager.VolumeSource.Sounds, null);
                script.lastPlayerTaskAskedPosition = PlayerController.Instance.transform.position;
                NPCController.clikedNPC = clickScript;
                TaskController.Instance.AskTask(script.quest);
            }
        }
        catch (Exception)
        {
            // After an exception, this component gets no more frame updates until it next becomes
            // visible.
            NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
        }
	}
	
	/// <summary>
	/// Returns false while any of the listed store, widget, task, teleport, mount, award, menu or
	/// fishing states is active; task-icon clicks are ignored in those states.
	/// </summary>
	private bool IsClickable()
	{
		if(USNPCStoreManager.Instance.NPCStoreOpen ||
			UIManager.Instance.widgetUnderMouse != null ||
			TaskController.Instance.currentTask != null  ||
			TaskController.Instance.currentMission != null ||
			TaskController.Instance.taskRequestDone ||
			USNpcTeleport.Active ||
			LDScriptManager.Instance.playerMounted ||
			SeasonalGamesManager.Instance.waitingForAward ||
			HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MissionDetails | HUDManager.MenuState.Fishing | HUDManager.MenuState.FishingReward | HUDManager.MenuState.Trading) ||
            FishingGameState.fishingUIActive
			)
		{
			return false;
		}
		
		return true;
	}
    /// <summary>
    /// Set by OnMouseDown and consumed by DoUpdate.
    /// </summary>
    private bool mTaskReqested = false;

    
    void OnDisable()
	{
		if(cursorScript != null)
		{
			cursorScript.ResetFaces();
		}
	}
	void OnDestroy()
	{
		if(cursorScript != null)
		{
			cursorScript.ResetFaces();
		}
		NotificationService<float>.RemoveListener("FrameUpdate", DoUpdate);
	}

	void OnMouseDown()
	{
		// Acts only when the object under the mouse carries this exact component, the player is in
		// approach range, and no UI widget covers the pointer.
		if(Mouse.Instance.gameObjectUnderMouse != null && Mouse.Instance.gameObjectUnderMouse.GetComponent<TriggerNPCAction>() == this)
		{
            if (UIManager.Instance.widgetUnderMouse != null || !mIcon)
            {
                return;
            }
            
            if (script.taskIcon == NPCController.TaskIcon.Task || script.taskIcon == NPCController.TaskIcon.Storythread)
            {
                if (IsClickable())
                {
                    // Setting taskRequestDone also makes IsClickable return false, so further task
                    // clicks are blocked until that flag is cleared.
                    TaskController.Instance.taskRequestDone = true;
                    mTaskReqested = true;
                }
            }
            else if (script.taskIcon == NPCController.TaskIcon.Reward)
            {
                // Reward clicks do not check IsClickable.
                RewardSequenceManager.Instance.Begin(); 
            }    
            else
            {
                Debug.LogWarning("Clicked on NPC icon: Wrong task icon - " + script.taskIcon);
            }
		}
	}
}
