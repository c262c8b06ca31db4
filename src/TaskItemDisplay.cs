/*
 * Drives one task-item slot in the task HUD. It binds to named child widgets of a source widget in
 * one of two layouts, shows an item or NPC icon with its name and a collected/total counter, and
 * runs the collection animation chain. The chain goes MoveItemImage, which flies a copy of the
 * icon into this slot, then UpdateImageGlow, then fade scripts that call UpdateAmount on
 * completion and GoToNextTask to advance. Each step stops early and resets TaskGUI flags while a
 * reward sequence is active, and GoToNextTask waits for a menu update while a blocking menu is
 * showing.
 */
using UnityEngine;
using System;

public class TaskItemDisplay
{
	UIPicture mIcon;
	UIPicture mNpcIcon;
	UITextArea mName;
	
	UITextArea mCounter;
	
	UISubPicture mGlowItem;
	
	UIWidget mAmount;
	
	/// <summary>
	/// Selects whether mNpcIcon or mIcon is the active picture; SetIcon sets it, and texture,
	/// MoveItemImage and FadedInCallback read it.
	/// </summary>
	bool mNpcItem = false; // to denote which image is currently being used
	UITextArea mAmountText;
	
	/// <summary>
	/// Only the JobFrame layout looks this up, so in the TaskV2 layout it stays null and
	/// RefreshCheckmark does nothing.
	/// </summary>
	UIWidget mCheckmark;
	int mItemsCollected = 0;
	
	//Client variables
	public UIWidget taskIndicator;

	public GSFOID taskItemOID = null;
	public string itemID = null;
	public int itemsToCollect = 0;

	public bool isDetailedDescription = false;
	
	/// <summary>
	/// Setting this only refreshes the checkmark; the counter text is rewritten only by TotalAmount
	/// and UpdateAmount.
	/// </summary>
	public int itemsCollected
	{
		get { return mItemsCollected; }
		set
		{
			mItemsCollected = value;
			RefreshCheckmark();
		}
	}
	
	public Texture2D texture
	{
		// Returns the texture of whichever picture is active, or null when that picture was not
		// found in the layout.
		get { return (mNpcItem ? mNpcIcon : mIcon) != null ? (mNpcItem ? mNpcIcon : mIcon).texture : null; }
	}
	
	public bool npcItem
	{
		get
		{
			return this.mNpcItem;
		}
	}

	/// <summary>
	/// Detailed mode shows a multiplier such as "x3"; otherwise the text is collected over total,
	/// e.g. 1 of 3 shows "1/3". mCounter is used without a null check here.
	/// </summary>
	public int TotalAmount
	{
		get { return itemsToCollect; }
		set 
		{ 
			itemsToCollect = value;

			if (isDetailedDescription)
			{
				mCounter.text = "x" + itemsToCollect.ToString ();
			} 
			else
			{
				mCounter.text = itemsCollected + "/" + itemsToCollect;
			}
			RefreshCheckmark();
		}
	}


	public enum SourceLayout
	{
		JobFrame_Layout,
		TaskV2_Layout
	}

	/// <summary>
	/// An unrecognized layout only logs a warning and leaves every widget field null.
	/// </summary>
	public TaskItemDisplay( UIWidget sourceWidget, SourceLayout sourceLayout )
	{
		switch ( sourceLayout )
		{
		case SourceLayout.JobFrame_Layout:
			TaskItemDisplay_JobFrame( sourceWidget );
			break;
		case SourceLayout.TaskV2_Layout:
			TaskItemDisplay_TaskV2( sourceWidget );
			break;
		default:
			Debugger.LogWarning( "Unrecongized source layout" );
			break;
		}
	}

	public void TaskItemDisplay_TaskV2( UIWidget sourceWidget )
	{
		taskIndicator = sourceWidget;
		
		// Children are matched by name; a missing child, or one of another widget type, becomes
		// null through the as cast.
		mIcon = taskIndicator.children.Find((UIWidget widget) => widget.name == "Item") as UIPicture;
		mNpcIcon = taskIndicator.children.Find((UIWidget widget) => widget.name == "NPC") as UIPicture;
		mCounter = taskIndicator.children.Find((UIWidget widget) => widget.name == "TimerText") as UITextArea;
		mName = taskIndicator.children.Find((UIWidget widget) => widget.name == "Instruct") as UITextArea;
		mGlowItem = taskIndicator.children.Find((UIWidget widget) => widget.name == "Glow Item") as UISubPicture;
		
		mAmount = taskIndicator.children.Find((UIWidget widget) => widget.name == "Collected Amount");
		if (mAmount != null)
		{
			// The large amount text is a grandchild under "Collected Amount" and is looked up only
			// when that parent exists.
			mAmountText = mAmount.children.Find((UIWidget widget) => widget.name == "Collection Amount Large") as UITextArea;
		}
		
		if (mCounter != null)
			mCounter.text = itemsCollected + "/" + itemsToCollect;
		else
			Debugger.LogError("TimerText widget not found on " + taskIndicator.name);
		
		if (mIcon == null)
			Debugger.LogError("Item widget not found on " + taskIndicator.name);
		
		// The slot stays hidden until SetIcon assigns a picture.
		taskIndicator.visible = false;
	}


	public void TaskItemDisplay_JobFrame( UIWidget sourceWidget )
	{
		taskIndicator = sourceWidget;
		
		mIcon = taskIndicator.children.Find((UIWidget widget) => widget.name == "Placeholder") as UIPicture;
		mNpcIcon = taskIndicator.children.Find((UIWidget widget) => widget.name == "NPC Placeholder") as UIPicture;
		mName = taskIndicator.children.Find((UIWidget widget) => widget.name == "Instruct") as UITextArea;
		mGlowItem = taskIndicator.children.Find((UIWidget widget) => widget.name == "Glow Item") as UISubPicture;
		mCounter = taskIndicator.children.Find((UIWidget widget) => widget.name == "Collection Amount") as UITextArea;
		
		mCheckmark = taskIndicator.children.Find((UIWidget widget) => widget.name == "TaskCompleteCheck");
		
		if (mIcon == null)
			Debugger.LogError("Item widget not found on " + taskIndicator.name);
		
		taskIndicator.visible = false;
	}

	void RefreshCheckmark()
	{
		// With both counts at zero, as after ClearIcon, the comparison holds and the checkmark is
		// shown.
		if (mCheckmark != null)
			mCheckmark.visible = (itemsCollected >= itemsToCollect);
	}

	/// <summary>
	/// Sets the icon from the passed in task object info
	/// </summary>
	public void SetIcon(TaskObjectInfo info, Task task)
	{
		UIPicture icon = null;

		taskItemOID = info.GSFOid;
		itemID = info.Id;

		// An NPC name switches to the NPC picture only when the layout has one; otherwise the item
		// picture is used, and mIcon is dereferenced without a null check.
		if (mNpcIcon != null && !string.IsNullOrEmpty(info.npcName))
		{
			mIcon.visible = false;
			mNpcIcon.visible = true;
			mNpcItem = true;
			icon = mNpcIcon;
		}
		else
		{
			mIcon.visible = true;
			if (mNpcIcon != null)mNpcIcon.visible = false;
			mNpcItem = false;
			icon = mIcon;
		}

		if (icon != null)
		{
			taskIndicator.visible = true;
			// The texture and name arrive through callbacks, and each writes into the picture or
			// text chosen at the time of this call.
			info.GetIcon(pTexture =>
			             {
				icon.texture = pTexture;
			}, task);
			
			// Resets progress, which also hides the checkmark unless itemsToCollect is zero or
			// less.
			itemsCollected = 0;
			
			if (mName != null)
			{
				// Cleared first so a previous item's name does not stay visible until GetRealName
				// answers.
				mName.text = string.Empty;
				
				info.GetRealName((objectInfo, userData) =>
				                 {
					if (mName != null)
					{
						// The plural name is used only when more than one item is to be collected
						// and a plural exists, e.g. CollectAmount 2.
						if (info.CollectAmount > 1 && !string.IsNullOrEmpty(info.realPluralName))
							mName.text = info.realPluralName;
						else
							mName.text = info.realName;
					}
				});
			}
		}
	}
	
	public void MoveItemImage(object callbackData)
	{
		//Detach the task object once the task is completed
		Task task = TaskController.Instance.currentPlayerTask;
		
		if (task != null)
		{
			
			// Detaching happens before the reward check, so it runs even when the chain stops
			// below.
			if (task.IsCompleted())
			{
				task.DetachTaskObject();
			}
		}
		
		if (RewardSequenceManager.Instance.isActive)
		{
			TaskGUI.Instance.ResetFlags();
			return;
		}
		
		SoundManager.Instance.Play("SFX_SPZ_item_collecting_progress_bucket_animation_2d", SoundManager.VolumeSource.Sounds);
		
		// callbackData must be a UIPicture array with at least two entries: index 0 is the source
		// icon and index 1 is the image that flies.
		UIPicture[] p = (UIPicture[])callbackData;
		UIPicture img = p[1];
		UIPicture icon = p[0];
		
		if (icon != null && img != null)
		{
			img.texture = icon.texture;
			
			// Packs left, right, top and bottom edges, each offset by the parent's left or top, so
			// both rectangles share one frame; pt2 is the active slot icon, the flight's end.
			Vector4 pt1 = new Vector4(
				icon.region.left.mAbsolute + icon.parent.region.left.mAbsolute,
				icon.region.right.mAbsolute + icon.parent.region.left.mAbsolute,
				icon.region.top.mAbsolute + icon.parent.region.top.mAbsolute,
				icon.region.bottom.mAbsolute + icon.parent.region.top.mAbsolute);
			
			UIPicture temp = mNpcItem ? mNpcIcon : mIcon;
			Vector4 pt2 = new Vector4(
				temp.region.left.mAbsolute + temp.parent.region.left.mAbsolute,
				temp.region.right.mAbsolute + temp.parent.region.left.mAbsolute,
				temp.region.top.mAbsolute + temp.parent.region.top.mAbsolute,
				temp.region.bottom.mAbsolute + temp.parent.region.top.mAbsolute);
			
			USMoveAndScaleWidget muws = img.AddScript<USMoveAndScaleWidget>();
			
			// When the move finishes, the script calls UpdateImageGlow with img, which hides it.
			muws.MoveWidget(pt1, pt2, -80f, 0.5f, UpdateImageGlow, img);
		}
		else
		{
			// Without both pictures, the flight is skipped and the chain goes straight to the glow
			// step.
			UpdateImageGlow(null);
		}
	}
	
	public void UpdateImageGlow(System.Object callbackData)
	{
		
		// Zoom-out, arrow and sound run before the reward check, so they happen even when the
		// chain stops here.
		TaskGUI.Instance.ZoomOutCounter();
		
		if (TaskGUI.Instance.ActiveTask.TaskType != QuestTypes.CINEMATIC)
		{
			ArrowManager.Instance.Show(true);			
		}

		SoundManager.Instance.Play("SFX_SPZ_item_collecting_progress_bucket_animation_end_2d", SoundManager.VolumeSource.Sounds);

		
		if (RewardSequenceManager.Instance.isActive)
		{
			TaskGUI.Instance.ResetFlags();
			return;
		}
		
		if (callbackData is UIPicture)
		{
			((UIPicture)callbackData).visible = false;
		}
		
		if (mGlowItem != null)
		{
			USFadeInAndOut sfao = mGlowItem.AddScript<USFadeInAndOut>();
			
			// The glow fade hands off to UpdateAmount and GoToNextTask; without a glow widget the
			// counter updates at once and GoToNextTask is not reached from here.
			sfao.completionCallback = UpdateAmount;
			
			sfao.goToNextTaskCallback = this.GoToNextTask;
		}
		else
		{
			UpdateAmount(null);
		}
		
	}
	
	/// <summary>
	/// Works like the glow step, but first shows the collected count in the large text.
	/// </summary>
	public void UpdateLargeAmount(System.Object callbackData)
	{
		if (RewardSequenceManager.Instance.isActive)
		{
			TaskGUI.Instance.ResetFlags();
			return;
		}
		
		if (mAmount != null)
		{
			if (mAmountText != null)
			{
				mAmountText.text = itemsCollected.ToString();
			}
			
			USFadeInAndOut sfao = mAmount.AddScript<USFadeInAndOut>();
			
			sfao.completionCallback = UpdateAmount;
			
			sfao.goToNextTaskCallback = this.GoToNextTask;
		}
		else
		{
			UpdateAmount(null);
		}
	}
	
	public void UpdateAmount(System.Object callbackData)
	{
		if (RewardSequenceManager.Instance.isActive)
		{
			TaskGUI.Instance.ResetFlags();
			return;
		}
		
		// Min caps the shown count, e.g. 5 collected of 3 shows "3/3".
		mCounter.text = Mathf.Min(itemsCollected, itemsToCollect) + "/" + itemsToCollect;
		
		if (TaskGUI.Instance.CompletedTask != null)
		{
			TaskGUI.Instance.StartDisplayGoToNpcAlert();
		}
	}
	
	public void GoToNextTask(System.Object callbackData)
	{
		
		HUDManager.MenuState currentMenu = HUDManager.Instance.GetCurrentMenu();
		
		if (currentMenu == HUDManager.MenuState.Task ||
		    currentMenu == HUDManager.MenuState.Microgame ||
		    currentMenu == HUDManager.MenuState.Minigame)
		{
			// The flags are combined into one mask; the code proceeds only when none of those
			// overlays is visible and TaskGUI is not stopped.
			if (!HUDManager.Instance.IsMenuVisible(
				HUDManager.MenuState.GameSettings |
				HUDManager.MenuState.Logout |
				HUDManager.MenuState.Options | 
				HUDManager.MenuState.OutsideLink |
				HUDManager.MenuState.ExitMessage)
			    && !TaskGUI.isStopped)
			{
				MiniGameManager.Instance.CallCompleteBuildingTaskForMinigame();
				
				TaskGUI.Instance.CollectionAnimation = false;//No longer animating the counter
				
				if (TaskGUI.Instance.NextTask != null)
				{
					// NextTask is installed, started and then cleared, so the same task is not
					// started again.
					TaskGUI.Instance.SetSubTask(TaskGUI.Instance.NextTask);
					TaskGUI.Instance.NextTask.Start(null);
					TaskGUI.Instance.NextTask = null;
				}
				else if (TaskGUI.Instance.CompletedTask != null)
				{
					TaskGUI.Instance.StartDisplayGoToNpcAlert();
				}
				
				return;
			}
		}
		
		// When blocked, it retries on the next "MenuUpdate" notification.
		NotificationService<HUDManager.MenuState>.AddListener("MenuUpdate", OnMenuUpdate);
	}

	public void OnMenuUpdate(HUDManager.MenuState currentMenu)
	{
		// Removes itself before retrying, so each notification gives one retry; if the menu is
		// still blocking, GoToNextTask subscribes again.
		NotificationService<HUDManager.MenuState>.RemoveListener("MenuUpdate", OnMenuUpdate);
		GoToNextTask(null);
	}
	
	/// <summary>
	/// Clears Icon.
	/// </summary>
	public void ClearIcon()
	{
		taskItemOID = null;
		itemID = null;
		
		mIcon.texture = null;
		if (mNpcIcon != null)
			mNpcIcon.texture = null;
		
		itemsCollected = 0;
		// Set after itemsCollected so the counter is rewritten to "0/0" or "x0".
		TotalAmount = 0;
		
		taskIndicator.visible = false;
	}

	public void FadedInCallback(System.Object callbackData)
	{
		SoundManager.Instance.Play("SFX_SPZ_item_collecting_progress_spash_2d", SoundManager.VolumeSource.Sounds);
		
		// Passes whether the NPC picture is active so the zoom uses the matching icon.
		TaskGUI.Instance.ZoomInCollectedItem(npcItem);
	}
}
