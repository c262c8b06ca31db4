/*
 * Fills in the task-completion reward window. StartScript writes the task title and the
 * earned-message text, moves the window next to the task's NPC, and asks the reward for its first
 * icon. IconLoaded(Texture2D) then lays out the XP, coin and RP award slots and starts loading the
 * NPC picture. The picture's callback, IconLoaded(string, object, object), installs it and signals
 * the sequence through mCallback. WindowAppearDone and WindowCloseDone start and stop the
 * completion audio chosen by the same gift flag. Closing also restores the window rect and the
 * slot positions saved during the first layout.
 */
using System;
using UnityEngine;

public class RewardSequenceScriptReward : RewardSequenceBaseScript
{
	#region Member Variables
	/// <summary>
	/// Computed once in StartScript; it picks both the message and the audio clip, so those two
	/// always agree.
	/// </summary>
	private bool mDisplayHasGift;
    /// <summary>
    /// Original positions of the four award slots' parents. Vector2.zero means they have not been
    /// captured yet.
    /// </summary>
    private Vector2 mAward1 = Vector2.zero;
    private Vector2 mAward2 = Vector2.zero;
    private Vector2 mAward3 = Vector2.zero;
    private Vector2 mAward4 = Vector2.zero;
    /// <summary>
    /// Saved only when the task has an NPC; WindowCloseDone restores the rect only when this is
    /// set.
    /// </summary>
    Rect? mPrevPos = null;      //The previous position that the UIWidget is placed in prior to linking back to the task giver
	#endregion
	
	#region Start Function
	public override void StartScript(string root, Callback callback)
	{
		base.StartScript(root, callback);
		mDisplayHasGift = DisplayHasGift();
		
		mRoot = root;
		UIWidget widget = UIManager.Instance.root.FindWidget(root);

        // Setup the NPC to have a talking animation if needed
        if (TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.NpcController != null)
        {
            TaskController.Instance.currentTask.NpcController.PlayAnimation("communicationBobbin001");
            mPrevPos = widget.relativeRect;
            TaskWindow.Instance.OffsetWindow(widget.FindWidget("TaskReward Layout Wrapper"), TaskController.Instance.currentTask.NpcController);            
        }
		
		// Set the name of the task we just completed
		UITextArea nameString = widget.FindWidget("Header").FindWidget("Text") as UITextArea;
		if(nameString != null)
		{
			nameString.text = TaskController.Instance.currentTask.TaskTitle;
		}
		else
		{
			Debugger.LogError("Widget for task name not found");
		}
		
		// Fill in the "You have earned:" text, depending on if we have a gift to give or now
		Task task = TaskController.Instance.currentTask;
		UITextArea instructionsString = widget.FindWidget("whatYouWon").FindWidget("Text") as UITextArea;
		if(instructionsString != null)
		{
			if(mDisplayHasGift)
			{
				instructionsString.text = task.CompletedMessageTask;
			}
			else
			{
				instructionsString.text = task.CompletedMessageNoGiftTask;
			}
		}
		else
		{
			Debugger.LogError("Widget for task instructions not found");
		}
		
		
		// The Texture2D delegate selects the IconLoaded overload that lays out the award slots.
		TaskController.Instance.currentTask.Reward.LoadFirstIconAsset(new CallbackDelegate<Texture2D> (IconLoaded));
	}
	
	private void IconLoaded(Texture2D texture)
	{
        // showValue stays false here, so every SetAward call takes the branches without the gift
        // slot, award 4 ends up hidden, and UpdateInventory is skipped.
        bool showValue = false;
        
        Task task = TaskController.Instance.currentTask;
        UIWidget widget = UIManager.Instance.root.FindWidget(mRoot);

        UIWidget window = widget.FindWidget("Prizes");
		if (window != null)
		{
            UIWidget a1 = window.FindWidget("award 1");
            UIWidget a2 = window.FindWidget("award 2");
            UIWidget a3 = window.FindWidget("award 3");
            UIWidget a4 = window.FindWidget("award 4");

            // Originals are captured only on the first layout, so later layouts shift from the
            // true start positions rather than from already moved ones.
            if (mAward1 == Vector2.zero)
            {
                mAward1 = new Vector2(a1.parent.position.x, a1.parent.position.y);
                mAward2 = new Vector2(a2.parent.position.x, a2.parent.position.y);
                mAward3 = new Vector2(a3.parent.position.x, a3.parent.position.y);
                mAward4 = new Vector2(a4.parent.position.x, a4.parent.position.y);
            }

            // A slot is shown only when the manager actually granted that kind of point and the
            // task awards it; coins, in slot 2, are always shown.
            bool isXPVisible = RewardSequenceManager.Instance.xpRewardGiven > 0 && task.AwardXp > 0;
            bool isRPVisible = RewardSequenceManager.Instance.rpRewardGiven > 0 && task.AwardRP > 0;

            // Every call recomputes positions absolutely from the saved originals using the same
            // flags, so repeating the layout for each slot gives the same result.
            SetAward(window, 1, "x" + task.AwardXp.ToString(), "Award_XP.png", isXPVisible, showValue, isXPVisible, isRPVisible);
            SetAward(window, 2, "x" + task.AwardPoints.ToString(), "Award_Coins.png", true, showValue, isXPVisible, isRPVisible);
            SetAward(window, 3, "x" + task.AwardRP.ToString(), "Award_RP.png", isRPVisible, showValue, isXPVisible, isRPVisible);
		}
		else
		{
			Debugger.LogError("Widget for award items not found");
		}
		
		
		// Set the text on the accept button
		UIWidget acceptButton = widget.FindWidget("Button");
		UITextArea acceptText = acceptButton != null ? acceptButton.FindWidget("Button Text") as UITextArea : null;
		if(acceptText != null)
		{
			acceptText.text = Localization.Instance.Get("LOC_Close");
		}
		else 
		{
			Debugger.LogError("Widget for accept button not found");
		}

        // Picks the NPC picture: a treasure-hunt icon, an icon for quests with child assets, or a
        // default. The string-path IconLoaded overload receives it.
        if (TaskWindow.Instance.isTreasureHunt)
            DownloadManager.LoadAsset("UI/Skins/Task/task023_icon.png", new DownloadManager.LoadAssetCallback(IconLoaded), typeof(Texture2D));
        else if (TaskController.Instance.quest.questAssets.children != null && TaskController.Instance.quest.questAssets.children.Count > 0)
            DownloadManager.LoadAsset("UI/Skins/Task/task020.icon.png", new DownloadManager.LoadAssetCallback(IconLoaded), typeof(Texture2D));
        else
            DownloadManager.LoadAsset("UI/Skins/Task/task019.icon.png", new DownloadManager.LoadAssetCallback(IconLoaded), typeof(Texture2D));

        if (showValue)
        {
            UpdateInventory();
        }
	}

    public void ResetIcons()
    {
        // A nonzero magnitude means the originals were captured, so there is something to restore.
        if (mAward1.magnitude != 0)
        {
            UIWidget widget = UIManager.Instance.root.FindWidget(mRoot);
            if (widget != null)
            {
                UIWidget window = widget.FindWidget("Prizes");
                if (window != null)
                {
                    UIWidget a1 = window.FindWidget("award 1");
                    UIWidget a2 = window.FindWidget("award 2");
                    UIWidget a3 = window.FindWidget("award 3");
                    UIWidget a4 = window.FindWidget("award 4");

                    a1.parent.position = mAward1;
                    a2.parent.position = mAward2;
                    a3.parent.position = mAward3;
                    a4.parent.position = mAward4;
                }
            }
        }
    }
	
 	public void IconLoaded(string path, System.Object texture, System.Object param)
	{
		// Even when no texture arrives, the callback is invoked so the reward sequence still moves
		// on.
		if(texture == null)
		{
			mCallback.Invoke();
			return;
		}
        UIWidget widget = UIManager.Instance.root.FindWidget(mRoot);
        UISubPicture iconWidget = widget.FindWidget("NPC Placeholder") as UISubPicture;
        // Builds a one-face skin covering the whole texture from (0,0), names the face "Sprite",
        // and selects that face.
        UISkin skin = new UISkin();
        skin.name = mRoot;
        skin.texture = texture as Texture2D;
        UIFace face = new UIFace();
        face.position = new Vector2(0, 0);
        face.size = new Vector2(skin.texture.width, skin.texture.height);
        face.name = "Sprite";
        skin.faces.Add(face);
        iconWidget.skin = skin;
        iconWidget.SetFace("Sprite", true);
        iconWidget.visible = true;
        iconWidget.layer = 100;
		mCallback.Invoke();
	}
	#endregion

	#region Helper Functions
    /// <summary>
    /// Positions all slots for the given gift/XP/RP combination, then shows or hides slot id and
    /// sets its text and icon. Spacing is diff = x2 - x1. With x1=100, x2=200 and x3=300, the
    /// XP-only case uses offset (300-100)/5 = 40, moving slot 1 to 140 and slot 2 to 260. If
    /// neither XP nor RP is shown, no branch runs and positions stay unchanged.
    /// </summary>
    private void SetAward(UIWidget window, int id, string name, string iconFile, bool visible, bool hasGift, bool XP, bool RP)
	{
        UIWidget widget = window.FindWidget("award " + id);

        UIWidget awardOne = window.FindWidget("award 1");
        UIWidget awardTwo = window.FindWidget("award 2");
        UIWidget awardThree = window.FindWidget("award 3");
        UIWidget awardFour = window.FindWidget("award 4");

        if (hasGift)
            awardFour.visible = true;
        else
            awardFour.visible = false;

        // Four slots visible: slots 1–4 shift left by diff/4, diff/2, 3·diff/4 and diff. With diff
        // 100, that is 25, 50, 75 and 100.
        if (hasGift && XP && RP)
        {
            float diff = mAward2.x - mAward1.x;
            awardOne.parent.position = new Vector2(mAward1.x - (diff / 4.0f), mAward1.y);
            awardTwo.parent.position = new Vector2(mAward2.x - ((diff * 1.0f) / 2.0f), mAward2.y);
            awardThree.parent.position = new Vector2(mAward3.x - ((diff * 3.0f) / 4.0f), mAward3.y);

            awardFour.parent.position = new Vector2(mAward4.x - (diff), mAward4.y);
        }
        else if (hasGift && XP)
        {
            float diff = mAward2.x - mAward1.x;
            awardFour.parent.position = new Vector2(mAward4.x - (diff), mAward4.y);
        }
        else if (hasGift && RP)
        {
            float diff = mAward2.x - mAward1.x;
            // With RP but no XP, coins and RP slide into the first two positions.
            awardTwo.parent.position = new Vector2(mAward1.x, mAward1.y);
            awardThree.parent.position = new Vector2(mAward2.x, mAward2.y);
            awardFour.parent.position = new Vector2(mAward4.x - diff, mAward4.y);
        }
        else if (hasGift)
        {
            float diff = mAward2.x - mAward1.x;
            float offset = (mAward3.x - mAward1.x) / 5.0f;

            awardTwo.parent.position = new Vector2(mAward1.x + offset, mAward1.y);
            awardFour.parent.position = new Vector2(mAward4.x - (diff + offset), mAward4.y);
        }
        else if (XP && RP)
        {
            awardFour.visible = false;
        }
        else if (XP)
        {
            UIWidget awardSecond = window.FindWidget("award 1");
            UIWidget awardThird = window.FindWidget("award 2");

            float offset = (mAward3.x - mAward1.x) / 5.0f;

            awardSecond.parent.position = mAward1 + new Vector2(offset, 0);
            awardThird.parent.position = mAward3 - new Vector2(offset, 0);
            awardFour.visible = false;
        }
        else if (RP)
        {
            UIWidget awardSecond = window.FindWidget("award 2");
            UIWidget awardThird = window.FindWidget("award 3");

            float offset = (mAward3.x - mAward1.x) / 5.0f;

            awardSecond.parent.position = mAward1 + new Vector2(offset, 0);
            awardThird.parent.position = mAward3 - new Vector2(offset, 0);
            awardFour.visible = false;
        }

		// The lookup of slot id can fail; when it does, the layout above still applies but no text
		// or icon is set.
		if(widget != null)
		{
			widget.visible = visible;

			UITextArea nameString = widget.FindWidget("Award Text") as UITextArea;
			if(nameString != null)
			{
				nameString.text = name;
			}
			
			UIPicture iconWidget = widget.FindWidget("XP Marker") as UIPicture;
			if(iconWidget != null)
			{
                iconWidget.LoadTexture("UI/Skins/" + iconFile);
			}
		}
	}
	
	private bool DisplayHasGift()
	{
		// Returns true unless the task has a non-empty no-gift message and the reward has no first
		// item name.
		if(TaskController.Instance.currentTask.CompletedMessageNoGiftTask == string.Empty || TaskController.Instance.currentTask.Reward.firstItemName != string.Empty)
		{
			return true;
		}
		
		return false;
	}
	#endregion
	
	#region Callback Functions from Reward System
	public override void WindowAppearDone()
	{
		if(mDisplayHasGift)
		{
			// The clip name is passed as the callback parameter, so the task's loaded callback
			// knows which clip arrived.
			SoundManager.Instance.LoadAudioClip(TaskController.Instance.currentTask.TaskCompletedAudio, new DownloadManager.LoadAssetCallback(TaskController.Instance.currentTask.AudioLoadedCallback), TaskController.Instance.currentTask.TaskCompletedAudio);
		}
		else
		{
			SoundManager.Instance.LoadAudioClip(TaskController.Instance.currentTask.TaskCompletedNoGiftAudio, new DownloadManager.LoadAssetCallback(TaskController.Instance.currentTask.AudioLoadedCallback), TaskController.Instance.currentTask.TaskCompletedNoGiftAudio);
		}
	}
	
	public override void WindowCloseDone()
	{
		if(mDisplayHasGift)
		{
			SoundManager.Instance.Stop(TaskController.Instance.currentTask.TaskCompletedAudio);
		}
		else
		{
			SoundManager.Instance.Stop(TaskController.Instance.currentTask.TaskCompletedNoGiftAudio);
		}
		
		if(TaskController.Instance.currentTask != null && TaskController.Instance.currentTask.NpcController != null)
		{
			// Stops the animation on the current task's NPC, which is the one that started it.
			TaskController.Instance.currentTask.NpcController.StopAnimationDuration();
		}

        // Restores the rect saved in StartScript, marks the window dirty so its layout is
        // recomputed, and hides it.
        if (mPrevPos != null)
        {
            UIWidget window = UIManager.Instance.root.FindWidget(mRoot);
            window.region.SetRect(mPrevPos.Value);
            window.SetDirty();
            window.visible = false;
        }
        // Puts the award slots back to their captured originals for the next time the window is
        // shown.
        ResetIcons();
	}		
	#endregion
}
