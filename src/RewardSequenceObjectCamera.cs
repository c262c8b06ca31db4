/*
 * Plays a camera clip on the reward package's camera. When Reset is set, it then blends that
 * camera back toward the player camera and restores normal play. Begin ends non-waiting, non-reset
 * steps at once. While the package camera is inactive, Begin also switches the view to it: it
 * hides the task-complete layout, pauses the player and disables NPC clicks. It then plays the
 * clip and attaches a RewardSequenceMonoAnim. The AnimEnded listener either ends the step or, with
 * Reset, points the anim's callback at UpdateCameraReset. That method runs in three phases keyed
 * on mResetTime: setup at 0, interpolation below 1, and a final handover that restores input, HUD,
 * culling and NPC clickability.
 */
using System;
using UnityEngine;
using static UnityEngine.Object;

public class RewardSequenceObjectCamera : RewardSequenceBaseObject
{
	private string mClipName = "none";
	private float mClipLength = 0f;
	private Vector3 mPosition;
	
	private Camera mCamera = null;

	private bool mReset;
	
	private float mResetLength = 1.0f;
	
	private bool mFollowNPC = false;

	private bool mDoNotHideMiddle = false;
	
	private float mResetTime = 0;
	private float mFov = -1f;
	
	private Vector3 mResetStart;
	private Vector3 mResetEnd;
	
	private bool mNpcClickableOld = true;
	
	private bool closed = false;
	
	public RewardSequenceObjectCamera(TreeNode treeNode, string pName) : base(treeNode, pName)
	{
		if(treeNode.hasChildren == true){
	        foreach (TreeNode child in treeNode.children) {
	            if (child.TagIs("ClipName")){
					// The clip gets the "_duoNPC" suffix when the current task's NPC controller
					// has a BoxCollider. This is decided once, at construction.
					if(TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.NpcController.GetComponent<BoxCollider>() != null)
					{
						mClipName = child.AsString() + "_duoNPC";
					}else{
						mClipName = child.AsString();
					}
				}else if (child.TagIs("ClipLength")) mClipLength = child.AsFloat();
	            else if (child.TagIs("Reset")) mReset = child.AsBool();
	            else if (child.TagIs("FollowNPC")) mFollowNPC = child.AsBool();
	            else if (child.TagIs("ResetTime")) mResetLength = child.AsFloat();
				else if (child.TagIs("DoNotHideMiddleBar")) mDoNotHideMiddle = child.AsBool();
	        }
	    }
	}
	
	private void DisableNpcClickable()
    {
		if (TaskController.Instance.currentTask == null){
			Debug.LogError("TaskController.Instance.currentTask = null");
			return;
		}
		if (TaskController.Instance.currentTask.NpcController == null){
			Debug.LogError("TaskController.Instance.currentTask.NpcController = null");
			return;
		}
        // The current flag is saved so RestoreNpcClickable can put it back. If a null check
        // returns early, the default true is restored later.
        mNpcClickableOld = TaskController.Instance.currentTask.NpcController.properties.clickable;
        TaskController.Instance.currentTask.NpcController.PropertyClickable(false);
    }

    private void RestoreNpcClickable()
    {
		if (TaskController.Instance.currentTask == null){
			Debug.LogError("TaskController.Instance.currentTask = null");
			return;
		}
		if (TaskController.Instance.currentTask.NpcController == null){
			Debug.LogError("TaskController.Instance.currentTask.NpcController = null");
			return;
		}
        TaskController.Instance.currentTask.NpcController.PropertyClickable(mNpcClickableOld);
    }
	
	public override void Stop()
    {
		base.Stop();
		closed = true;
		
		// Without Reset, AnimEnded removes the anim component now, and closed stops it from
		// calling End.
		if (!mReset){
			AnimEnded(true);
		}
		// Setting mResetTime to 1 sends UpdateCameraReset straight to its final branch, which
		// hands control back in a single call.
		mResetTime = 1;
		UpdateCameraReset(0.1f);
		
		// The final branch skips hiding the HUD while closed is set, so a Reset step hides it
		// here.
		if (mReset){
			HUDManager.Instance.HideRewardSequenceHUD();
		}
    }

    public override void Begin()
    {
        // Steps that neither wait nor reset end at once but still play the clip below. Reset steps
        // stay open until the camera blend finishes.
        if (!closed && !mWaitToFinish && !mReset) {
            End();
            if (mLastInQueue) Finished();
        }
		
		RewardSequenceManager.Instance.mCurrentQueableObject = this;
        
		// The first camera under the package, inactive ones included, is used. mCamera stays null
		// if there is none.
		Camera[] array = RewardSequenceManager.Instance.package.GetComponentsInChildren<Camera>(true);
		if (array.Length > 0)
			mCamera = array[0];

        // The switch-over runs only while the package camera is inactive. The reset's final branch
        // deactivates it again, so a later Begin repeats the switch.
        if (!mCamera.gameObject.active)
        {
			// Hide and destroy the task complete layout
			UIWidget hud =  UIManager.Instance.root.FindWidget("root uiwidget Task_Complete_Layout");
			if (hud != null){
				hud.visible = false;
				hud.DestroySelf();
			}
			// Deactivate the npc arrows
			ArrowManager.Instance.Deactive();
			
			GameObject goCamera = GameObject.Find("Main Camera");
			// The Avatar layer is added to the controller camera's mask. The Main Camera's mask is
			// then saved in the manager and restored in UpdateCameraReset's final branch.
			CameraController.Instance.GetComponent<Camera>().cullingMask = CameraController.Instance.GetComponent<Camera>().cullingMask | (1 << RaycastLayer.Avatar);
			PlayerController.ignoreInput = false;
			RewardSequenceManager.Instance.cullingMask = goCamera.GetComponent<Camera>().cullingMask;
			
			mCamera.gameObject.SetActiveRecursively(true);
			
			CameraManager.Instance.RegisterCamera(mCamera.name, mCamera);
			CameraManager.Instance.ActivateCamera(mCamera.name);
			
			// ~(1 << layer) clears just the NPCSyncPlayer bit, so the package camera renders the
			// saved mask without that layer.
			int notSyncPlayerLayer = ~(1 << RaycastLayer.NPCSyncPlayer);
			CameraManager.Instance.activeCamera.cullingMask = RewardSequenceManager.Instance.cullingMask & notSyncPlayerLayer;
			CameraManager.Instance.activeCamera.farClipPlane = 50;
			
			NotificationService<bool>.Notify("ResetRewardSequenceCamera", true);
			
			HUDManager.Instance.ShowRewardSequenceHUD();
			
			ResetPlayerAnimation();
			
			// These pause flags are set after the HUD and animation reset, and the final reset
			// branch clears them.
			PlayerController.ignoreInput  = true;
			PlayerController.isPaused = true;
			PlayerController.IsUIPaused = true;
			
			DisableNpcClickable();
        }

        if (mClipName != "none" && mCamera.GetComponentInChildren<Animation>() != null)
        {
            mCamera.GetComponentInChildren<Animation>().Play(mClipName);
        }
        
        NotificationService<bool>.AddListener("AnimEnded" + name, AnimEnded);
		
		// Event about the animation
		RewardSequenceMonoAnim anim = mCamera.gameObject.AddComponent<RewardSequenceMonoAnim>();
		anim.notifyName = name;
		anim.length = mClipLength;
		
		// With FollowNPC, each tick turns the task's NPC toward the camera.
		if(mFollowNPC){
			anim.callback = UpdateNPC;
		}
		
        if (mSound != String.Empty)
        {
            SoundManager.Instance.Play(mSound, SoundManager.VolumeSource.Sounds, null);
            mSound = String.Empty;
        }
    }
	
	public void ResetPlayerAnimation()
    {
        Transform playerAnimation = PlayerController.Instance.transform.Find("playerAnimation");
        if (playerAnimation != null)
        {
            playerAnimation.gameObject.transform.localRotation = Quaternion.Euler(Vector3.zero);
        }
    }

    private void UpdateNPC(float deltaTime)
    {
        // The task's npcPartner is preferred over its NPC controller when present.
        Transform npcToLook = TaskController.Instance.currentTask.npcPartner != null ? 
            TaskController.Instance.currentTask.npcPartner.gameObject.transform : 
            TaskController.Instance.currentTask.NpcController.gameObject.transform;
        // The original x angle is put back after LookAt, so only the y and z angles follow the
        // camera.
        float OrigX = npcToLook.rotation.eulerAngles.x;
        npcToLook.LookAt(mCamera.transform.position);
        
        npcToLook.rotation = Quaternion.Euler(
                OrigX, 
                npcToLook.rotation.eulerAngles.y, 
                npcToLook.rotation.eulerAngles.z);
    }

    private void UpdateCameraReset(float deltaTime)
    {
        // Phase one captures the package camera's FOV and position, and sets the end point
        // CameraTilt higher on y.
        if (mResetTime == 0)
        {
			if(PlayerController.Instance != null) PlayerController.Instance.enabled = true;
            // With mResetLength 1 and 0.02 s ticks, mResetTime is 0.02 after this step and reaches
            // 1 after about 50 ticks.
            mResetTime += deltaTime / mResetLength;
            PlayerControllerCamera camControlCam = (PlayerControllerCamera)FindObjectOfType(typeof(PlayerControllerCamera));
            Camera[] array = RewardSequenceManager.Instance.package.GetComponentsInChildren<Camera>(true);
            Camera RScam = null;
            if (array.Length > 0)
                RScam = array[0];
            mFov = RScam.fov;
            RScam.fov = Mathf.Lerp(mFov, camControlCam.fov, mResetTime);
            Vector3 posForward = new Vector3(RScam.transform.position.x, RScam.transform.position.y, RScam.transform.position.z); 
            posForward.y += camControlCam.CameraTilt; 
            mResetStart = new Vector3(RScam.transform.position.x, RScam.transform.position.y, RScam.transform.position.z);
            mResetEnd = posForward;
            RScam.transform.position = Vector3.Slerp(mResetStart, mResetEnd, mResetTime);
        }else if (mResetTime < 1)
        {
            mResetTime += deltaTime / mResetLength;
            PlayerControllerCamera camControlCam = (PlayerControllerCamera)FindObjectOfType(typeof(PlayerControllerCamera));
            Camera[] array = RewardSequenceManager.Instance.package.GetComponentsInChildren<Camera>(true);
            Camera RScam = null;
            if (array.Length > 0)
                RScam = array[0];
            RScam.fov = Mathf.Lerp(mFov, camControlCam.fov, mResetTime);
            RScam.transform.position = Vector3.Slerp(mResetStart, mResetEnd, mResetTime);
            RScam.transform.rotation.SetLookRotation(RScam.transform.position);

        }else{
            PlayerControllerCamera camControlCam = (PlayerControllerCamera)FindObjectOfType(typeof(PlayerControllerCamera));
            Camera[] array = RewardSequenceManager.Instance.package.GetComponentsInChildren<Camera>(true);
            Camera RScam = null;
            if (array.Length > 0)
                RScam = array[0];
            camControlCam.gameObject.transform.position = mResetEnd;
            camControlCam.gameObject.transform.rotation = new Quaternion(RScam.transform.rotation.x, RScam.transform.rotation.y, RScam.transform.rotation.z, RScam.transform.rotation.w);
            camControlCam.SetCameraParams();
            CameraManager.Instance.ActivateCamera("CameraController_Camera");
            CameraManager.Instance.UnregisterCamera(RScam.name);
            RScam.gameObject.active = false;
            GUIStateManager.Instance.currentState = GUIStateManager.State.Main;
            CameraController.Instance.GetComponent<Camera>().cullingMask = RewardSequenceManager.Instance.cullingMask;
            // Clearing the callback stops further UpdateCameraReset ticks before the component is
            // destroyed at the end of this branch.
            if (mCamera != null && mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>() != null)
            {
                RewardSequenceMonoAnim anim = mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>();
                anim.callback = null;
            }
			
            LDScriptManager.Instance.RewardSequenceBGMPlaying = false;
            SoundManager.Instance.Stop("BGM_reward_music");
			
			PlayerController.ignoreInput = false;
			PlayerController.isPaused = false;
			PlayerController.IsUIPaused = false;
			MiniGameManager.Instance.PausedByButton = false;
			MiniGameManager.Instance.UnpauseGame();
			SyncMoveNotifier.readyToSync = true;
			
			if(ResolutionManager.Instance.playerNames == true){
				EntityName.ShowAll = true;
			}
			NPCName.ShowAll = true;
			
			// When closed is set, Stop handles the HUD itself.
			if(!closed) 
				HUDManager.Instance.HideRewardSequenceHUD();
		
			if(mDoNotHideMiddle == false) 
				UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout").FindWidget("MiddleBar Wrapper").visible = false;
			
			// A Reset step ends only after the blend completes, and only when it was not stopped.
			if(mReset == true){ 
				if(closed == false){
					End();
					if(mLastInQueue == true) Finished();
				}
			}
			
			RestoreNpcClickable();
			
			// Reset steps also show the new reward HUD, call RewardCk on the task's NPC when
			// present, and delete the last called task.
			if(mReset){
                HUDManager.Instance.ShowRewardSequenceNew();
                if (TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.NpcController != null)
                    TaskController.Instance.currentTask.NpcController.RewardCk(true);
                TaskController.Instance.DeleteLastCalledTask();
            }
			
			if(mCamera != null && mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>() != null){
				Destroy(mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>());
			}
        }
    }

    private void AnimEnded(bool ended)
    {
        NotificationService<bool>.RemoveListener("AnimEnded" + name, AnimEnded);

        // With Reset, the same anim component is reused. Its length becomes mResetLength and its
        // callback switches to UpdateCameraReset, which starts from mResetTime 0.
        if (mReset)
        {
            RewardSequenceMonoAnim anim = mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>();
            anim.length = mResetLength;
            anim.notifyName = name;
            anim.callback = UpdateCameraReset;
        } 
		else{
			// Without Reset, the anim component is destroyed and a waiting step ends here. closed
			// prevents a second End after Stop.
			if(mCamera != null && mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>() != null){
				Destroy(mCamera.gameObject.GetComponent<RewardSequenceMonoAnim>());
			}
			if(closed == false && mWaitToFinish == true){
            	End();
            	if (mLastInQueue == true) Finished();
        	}
		}
    }
}
