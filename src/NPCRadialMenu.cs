using UnityEngine;

/// <summary>
/// Radial menu for an NPC: talk, tasks, rewards, store, gifts, plus a friendship meter drawn into a
/// render texture.
/// </summary>
public class NPCRadialMenu : RadialMenu 
{
	private const string mGiftEventName = "SendGift: Click";
	private const string mTalkEventName = "TalkTo: Click"; 
	private const string mProfileEventName = "Profile: Click";
    private const string mGetTaskEventName = "GetTask: Click";
    private const string mGetTaskRewardEventName = "GetTaskReward: Click";
	private const string mGetQuestEventName = "GetQuest: Click";
    private const string mOpenNpcStoreEventName = "OpenNpcStore: Click";

    private GameObject mGameObject; //The game object which spawned this menu
    private NPCController script; //The NPC that this menu belongs to
    private NPCManager.NPCRelationship mRelationship = null; //The NPCs relationship to the player
    private bool quest;

    private GameObject mNPCMeterObj; //The npc meter asset (not localized)
    private RenderTexture mMeterTextureSurface; //The render texture of the meter
    private string mTalkBubble = "NPCtalkbubble"; //The talk bubble emote to play when the object has an npc owner
    private string mNPCIsLocked = "NPCIsLocked";
    private string mDefaultLevel = "1";
    private bool mClosed; //Set once the menu has closed, so a late meter download is ignored

    public GSFOID currentNpc
    {
        get
        {
            if(!script)
            {
                return null;
            }

            return script.currentNpc;
        }
    }

    /// <summary>
    /// Needs selectedObj to be set before this runs; a null selectedObj throws at GetComponent.
    /// </summary>
    public override void OnInit()
	{
        if (RadialMenuManager.Instance != null)
        {
            mGameObject = RadialMenuManager.Instance.selectedObj;
            script = mGameObject.GetComponent<NPCController>();
			
			if(script != null && script.quest != null)
			{
				quest = true;
			}
			
			if(script != null)
			{
            	mRelationship = script.GetLevelPoints();	            	
			}
        }
        else
        {
            Debugger.LogError("RadialMenuManager is null");
        }

        mClosed = false;

		// The meter is loaded after base.OnInit, so the callback may come after the menu has
		// closed; Close destroys what has been created so far.
		base.OnInit();

        //Async download of NPC meter bar as no local asset for UI
        DownloadManager.LoadAsset("NPCMeter.unity3d", LoadNPCMeterCallback, typeof(GameObject));
    }

    //After loaded render the render texture, refer to the npc meter bar asset prefab for the set up of the rendering render texture scene
    private void LoadNPCMeterCallback(string path, object gameObj, object param)
    {
        if (gameObj == null)
        {
            Debugger.LogError("Cannot download NPC meter game object.");
            return;
        }

        if (mClosed)
        {
            return;
        }

        // Reuses an existing instance and texture, so a repeat callback does not create
        // duplicates.
        if (mNPCMeterObj == null)
        {
            mNPCMeterObj = MonoBehaviour.Instantiate(gameObj as GameObject);
        }

        if (mNPCMeterObj == null)
        {
            Debugger.LogError("Cannot instantiate NPC meter game object.");
            return;
        }

        if (mMeterTextureSurface == null)
        {
            // 128x128 surface with a 24-bit depth buffer for the meter camera.
            mMeterTextureSurface = new RenderTexture(128, 128, 24);
            mMeterTextureSurface.name = "mMeterTextureSurface";
        }

        Camera cam = mNPCMeterObj.GetComponentInChildren<Camera>();
        cam.targetTexture = mMeterTextureSurface;

        //compute npc relationship points percentage
        float percent = 0.0f;
        if (mRelationship != null)
        {
            // Maps points onto the min..max range, e.g. points 30, min 20, max 70 gives 10/50 =
            // 0.2. If max equals min the division gives NaN or infinity, which fails the range
            // check below.
            percent = (mRelationship.points - mRelationship.min) / (float)(mRelationship.max - mRelationship.min);
        }

        if (percent <= 1.0f && percent >= 0.0f)
        {
            FillMeter(percent);
        }
        else
        {
            Debugger.LogError("Wrong relationship percentage");
        }

        // The camera is disabled and rendered once, so the meter is a still image until the menu
        // is opened again.
        cam.enabled = false;
        cam.Render();
    }

    //Re-Apply the render texture to the new window if the update called for a new window
    public override void OnUpdate(bool dimensionsChanged)
    {
        // The texture is assigned on every update because the widget can be rebuilt; before the
        // download finishes it is null.
        UIRenderTexture uiRT = owner.FindWidget("MeterBarFill") as UIRenderTexture;
        if (uiRT != null)
        {
            uiRT.texture = mMeterTextureSurface;
        }
    }

    //Progress the material represented by _Progress between 0.0f - 1.0f (inverted as meter should empty as npc likes player decreases)
    public void FillMeter(float percent)
    {
        if (mNPCMeterObj == null)
        {
            return;
        }

        // Inverted, e.g. 0.2 friendship becomes _Progress 0.8.
        percent = 1.0f - percent;

        Renderer rend = mNPCMeterObj.GetComponentInChildren<Renderer>();
        if (rend != null)
        {
            rend.material.SetFloat("_Progress", percent);
        }
    }
			
	public override void SetCallBacks()
	{
		AssignCallback(mGiftEventName, SendGift);
		AssignCallback(mTalkEventName, TalkToNPC);
		AssignCallback(mProfileEventName, OpenProfileUI);
        AssignCallback(mGetTaskEventName, GetTask);
        AssignCallback(mGetQuestEventName, GetQuest);
        AssignCallback(mGetTaskRewardEventName, GetTaskReward);
        AssignCallback(mOpenNpcStoreEventName, OpenNpcStore);
	}
	
	public override void SetUpInterface()
	{
        if (script != null && script.storeId != null)
        {
            script.ShowStore();
        }
        else if (script != null)
        {
            script.HideStore();
        }

        // A locked NPC closes the menu and shows only a chat bubble.
        if (script != null && script.locked)
        {
            Close();
            script.ShowChatBubbleOnly(mNPCIsLocked);
        }
        else if ((TaskController.Instance.currentTask != null && (TaskController.Instance.currentTask.NpcController != script || TaskController.Instance.currentTask.Status != Task.StatusType.GoToNpc)) || TaskController.Instance.currentMission != null)
        {
            Close();

            if (TaskController.Instance.currentTask == null || TaskController.Instance.currentTask.Status != Task.StatusType.Completed)
            {
                script.AlreadyInProgress();
            }
        }
        else
        {
            UIButton getTask = owner.FindWidget("GetTask") as UIButton;
            UIButton getReward = owner.FindWidget("GetTaskReward") as UIButton;
            UITextArea text = owner.FindWidget("LevelText") as UITextArea;

            //turn on gift button per settings
            if (GameSettings.useGifts)
            {
                UIButton mGiftButton = owner.FindWidget("SendGift") as UIButton;
                if (mGiftButton != null)
                {
                    mGiftButton.visible = true;
                }
            }

            if (getTask != null && getReward != null && text != null)
            {

                // A level of 0 or no relationship shows the default level text.
                if (mRelationship != null && mRelationship.level != 0)
                {
                    text.text = mRelationship.level.ToString();
                }
                else
                {
                    text.text = mDefaultLevel;
                }

                //Disable the get task button when task completed
                if (script.taskCompleted)
                {
                    getTask.visible = false;
                    getReward.visible = true;
                }
                //Disable the get task button when not looking for a task
                else if (!quest)
                {
                    getTask.SetState(UIButton.State.Enabled, false);
                }
            }
        }
    }

	private void TalkToNPC(object param)
	{
		if (script != null && script.emote.ContainsEmote(mTalkBubble))
        {
            script.emote.PlayEmote(mTalkBubble);
            script.Talk();
        }

		Close();
	}

    private void OpenNpcStore(object param)
    {
        if (!HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Fishing) && !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.FishingReward))
        {
            if (script.storeId != null)
            {
                script.OpenNPCStore(false);
            }
        }
    }
			
	protected override void SendGift(object param)
	{
		Close();
	}

    private void GetTask(object param)
    {
		// Expects script.quest to be set; it is dereferenced without a check.
		Debugger.Log("quest oid : " + script.quest.questAssets.oid.ToLong());
		
		// The player position is stored before the task request.
		script.lastPlayerTaskAskedPosition = PlayerController.Instance.transform.position;
		
	    if (!TaskController.Instance.AskTask(script.quest))
		{	
			script.PlayChatEmote("I have no tasks at the moment");
		}

        Close();
    }

    private void GetTaskReward(object param)
    {
        RewardSequenceManager.Instance.Begin();
        Close();
    }
	
	private void GetQuest(object param)
	{
	}

    /// <summary>
    /// Frees the meter instance and render texture before the base close, so reopening starts
    /// fresh.
    /// </summary>
    public override void Close()
    {
        mClosed = true;
        if (mNPCMeterObj != null)
        {
            MonoBehaviour.Destroy(mNPCMeterObj);
            mNPCMeterObj = null;
        }

        if (mMeterTextureSurface != null)
        {
            MonoBehaviour.Destroy(mMeterTextureSurface);
            mMeterTextureSurface = null;
        }

        base.Close();
    }
}
