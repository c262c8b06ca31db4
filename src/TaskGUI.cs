/*
 * Drives the task HUD inside the job frame layout. Init subscribes handlers to task notifications
 * and looks up the frame's widgets once, caching them in fields that every later handler reads.
 * SetTask and SetSubTask fill the collection slots from a task's infos, and PushMeter counts each
 * pushed pickup and plays a pop-up with a digit counter. The zoom helpers animate widgets through
 * USMoveAndScaleWidget and carry a ZoomData record to OnZoomCompletion. mCollectionAnimation acts
 * as a gate: while it is set, SetSubTask parks the task in mNextTask and DisplayGoToNpcAlert only
 * stores its task. Init must run before the handlers, and CleanUp removes the same listeners.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TaskGUI
{
    private const float TASK_TITLE_MAX_WIDTH = 400f;
    private const float TASK_TITLE_BORDER = 50f;

    /// <summary>
    /// Single shared instance; TriggerAlert also reaches the alert toggle through this field rather
    /// than through this.
    /// </summary>
    public static readonly TaskGUI Instance = new TaskGUI();
    public static bool isStopped = false;

	// ------------------------
	// Task GUI Elements
	// ------------------------
	
	private UIWidget  					mPlayersContainer;

	// Collection pop up stuff
	private UIWidget 					mCollectionPopUp;
	/// <summary>
	/// Pop-up picture that receives the collected item's texture; mNpcCollectionItem below takes
	/// its place when the slot's npcItem flag is set and that widget exists.
	/// </summary>
	private UIPicture 					mCollectionItem;
    private UIPicture                   mNpcCollectionItem;
	/// <summary>
	/// Passed to the pop-up fader together with the chosen item picture as callbackData, so the
	/// slot's MoveItemImage gets both pictures.
	/// </summary>
	private UIPicture 					mAnimationIcon;
	
	// Counter
	private UIWidget 					mCounter;
	/// <summary>
	/// Its visibility follows task.TaskCloseButtonVisible in SetTask, and it is forced on by
	/// RestoreQuitButton.
	/// </summary>
	private UIWidget					mExitButton;
	/// <summary>
	/// Counter parts: mOf is the zoom anchor, Slot1/Slot2 show the collected count's tens and
	/// units, and Slot3/Slot4 show the target count's tens and units.
	/// </summary>
	private UISubPicture				mOf;
	private UISubPicture				mSlot1;
	private UISubPicture				mSlot2;
    private UISubPicture                mSlot3;
    private UISubPicture                mSlot4;
	/// <summary>
	/// Counter's left edge captured once in Init; SetupCollectionText sets the edge from this base
	/// each time, so a shift never accumulates.
	/// </summary>
	private float						mCounterPos;
	/// <summary>
	/// Half of Slot1's width, subtracted from mCounterPos when the collected count has one digit
	/// but the target has two.
	/// </summary>
	private float						mSlotShift;

	private UIPicture 					mTaskIcon;
    private UIButton                    mQuitButton;
	
    private UITextArea					mTaskHint;

	/// <summary>
	/// Set by PushMeter when a tracked item is collected and cleared only by ResetFlags.
	/// </summary>
	private bool 						mCollectionAnimation;
	/// <summary>
	/// Sub-task that arrived while the collection animation was running; SetSubTask stores it here
	/// instead of redrawing the slots.
	/// </summary>
	private Task						mNextTask;
    /// <summary>
    /// Task whose go-to-NPC alert is pending; set by DisplayGoToNpcAlert and cleared in
    /// GoToNPCCallback once the window's normal path runs.
    /// </summary>
    private Task                        mCompletedTask;
	
	private UITextArea 					mTime;
	private UIWidget    			    mTimerBox;

    private UITextArea                  mTaskName;
	
	/// <summary>
	/// Created by StartTask under the name "TaskTimeLimit" with Tick as its callback; Tick disables
	/// it when the count reaches zero.
	/// </summary>
	TimerMessage timer;
	
	/// <summary>
	/// Countdown value seeded from ActiveTask.TimeLimit and decremented once per Tick.
	/// </summary>
	private int mCurrentTime;
	
	private UIPicture newTaskpic;
	private Texture2D newTaskNPC;
	private UIWidget newTaskAvailableWidget;
    private bool canShowNewTaskAlert = false;            // indicate NPC Icon finished loading. We can start to display new task available alert.
    private bool finishedSetupNewTaskAlert = false;      // Finish setup new task available widget. (this is for some condition the Icon NPC  finish loading before NewTask finish initial)
    /// <summary>
    /// The single event registration made by AssignCallback; TriggerAlert unregisters it before
    /// requesting NPC offers.
    /// </summary>
    private EventDelegate triggerEvent;


	private NPCController goToNPCController;
	/// <summary>
	/// Root of the go-to-NPC or task-incomplete window, stored by its load callback so
	/// CloseGoToNpcWindow and ShowAll can reach it.
	/// </summary>
	private UIWidget goToNPCalertWidget;

	/// <summary>
	/// Kept in a field so CleanUp can pass the very same delegate to RemoveListener; writing the
	/// lambda again there would make a different delegate.
	/// </summary>
	private CallbackDelegate<TaskPushInfo> taskStatusPush;

	/// <summary>
	/// Parallel to playersProgress: the index of a player's OID here selects that player's progress
	/// text there.
	/// </summary>
	private List<GSFOID> playersOid = new List<GSFOID>();
	private List<UITextArea> playersProgress = new List<UITextArea>();
	/// <summary>
	/// One display per "Collection Slot N" widget, in numeric order, filled by SetTask and
	/// SetSubTask.
	/// </summary>
	private List<TaskItemDisplay> mTargetIcons = new List<TaskItemDisplay>();
	/// <summary>
	/// Separator used by PushMeter to read the collected count from "collected/total" text.
	/// </summary>
	private string[] seps = new string[] { "/" };

    /// <summary>
    /// The active task that is either running or paused.
    /// </summary>
    public Task ActiveTask { get; set; }
	
	public bool CollectionAnimation {
		get{ return mCollectionAnimation;}
		set{mCollectionAnimation = value;}
	}
	
	public Task NextTask{
		get{ return mNextTask;}
		set{mNextTask = value;}
	}
	
	public Task CompletedTask {
		get{ return mCompletedTask;}
		set{mCompletedTask = value;}
	}
	
	/// <summary>
	/// Must run once before the other handlers; it wires six task notifications plus the status
	/// push and caches every widget it finds in the job frame.
	/// </summary>
	public void Init()
	{
		NotificationService<Task>.AddListener("CurrentTaskSetted",SetTask);
		NotificationService<Task>.AddListener("CurrentSubTaskSet",SetSubTask);
		NotificationService<Task>.AddListener("CollectedAmountSet",SetCollectedAmount);
		NotificationService<Task>.AddListener("TaskError",SetNullTask);
        NotificationService<Task>.AddListener("TaskCompletedGoToNpc", DisplayGoToNpcAlert);
        NotificationService<Task>.AddListener("TaskIncomplete", DisplayTaskIncomplete);
		// Every status push is attributed to the local player's OID, so PushMeter always takes its
		// local-player branch for pushes that match a slot.
		taskStatusPush = (info) => PushMeter(ClientManager.Instance.player.oid, info);
		NotificationService<TaskPushInfo>.AddListener("TaskStatusPushed", taskStatusPush);

        // If the frame is missing, no widgets are cached and the slot list stays empty, so later
        // handlers mostly fall through their null checks.
        var uiFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
        if (uiFrame != null)
        {
            uiFrame.visible = false;
            mQuitButton = uiFrame.FindWidget("CloseBTN") as UIButton;
            if (mQuitButton != null)
            {
                mQuitButton.AddScript<USEventListener>().onMouseClick = OnQuitTask;
            }

            //Get task name widget
            mTaskName = uiFrame.FindWidget("TaskHeaderName") as UITextArea;
            if (mTaskName != null)
            {
                mTaskName.text = string.Empty;
            }

            // Find icons in the UI
            int i = 1;
            // Scans "Collection Slot 1", "Collection Slot 2" and so on until the first missing
            // name; with slots 1, 2 and 4 present only two displays are created.
            while (true)
            {
                UIWidget icon = uiFrame.FindWidget("Collection Slot " + i);
                if (icon == null)
                    break;
                mTargetIcons.Add(new TaskItemDisplay(icon, TaskItemDisplay.SourceLayout.JobFrame_Layout));
                ++i;
            }
            
            mAnimationIcon = uiFrame.FindWidget("Animation Collection Item") as UIPicture;
            
            // Collection pop up
            mCollectionPopUp = uiFrame.FindWidget("Collection Popup");
            if(mCollectionPopUp != null)
            {
                mCollectionItem = mCollectionPopUp.FindWidget("Collection Item") as UIPicture;
                mNpcCollectionItem = mCollectionPopUp.FindWidget("NPC Collection Item") as UIPicture;
            }
            
            mCounter = uiFrame.FindWidget("GraphicCounter");
            if(mCounter != null)
            {
                // The absolute left edge is recorded before any shift is applied, giving
                // SetupCollectionText a fixed base.
                mCounterPos = mCounter.region.left.mAbsolute;
                mOf = mCounter.FindWidget("IconOF") as UISubPicture;
                mSlot1 = mCounter.FindWidget("Slot1") as UISubPicture;
                // Example: Slot1 spanning 200 to 240 gives a shift of 20.
                mSlotShift = 0.5f * (mSlot1.region.right.mAbsolute - mSlot1.region.left.mAbsolute);
                mSlot2 = mCounter.FindWidget("Slot2") as UISubPicture;
                mSlot3 = mCounter.FindWidget("Slot3") as UISubPicture;
                mSlot4 = mCounter.FindWidget("Slot4") as UISubPicture;
            }
            
            mExitButton = uiFrame.FindWidget("ButtonExit");
            
            mTaskIcon = uiFrame.FindWidget("TaskBarIconDummy") as UIPicture;
        }
	}
	
	/// <summary>
	/// A task error is handled exactly like clearing the current task.
	/// </summary>
	private void SetNullTask(Task task)
	{
		SetTask(null);
	}

	/// <summary>
	/// Drops the registered trigger, asks the server for NPCs with quest offers (answered in
	/// GetNpcsWithQuestOfferCallback) and flags the new-task alert as allowed to show.
	/// </summary>
	public void TriggerAlert(object param)
	{
		EventReceiver.UnregisterEvent(triggerEvent);
		QuestManager.Instance.GetNpcsWithQuestOffer(GetNpcsWithQuestOfferCallback, null);
		TaskGUI.Instance.ToggleNewTaskAlertVisibility(true);
	}

	/// <summary>
	/// Public route to quitting; the two OnQuitTask overloads below do the same from click and
	/// button listeners.
	/// </summary>
	public void QuitCurrentTask()
	{
		TaskController.Instance.QuitTask(ActiveTask);
	}

    private void OnQuitTask(UIWidget widget, KeyCode key, Vector2 pos)
    {
        TaskController.Instance.QuitTask(ActiveTask);
    }

	/// <summary>
	/// Used by the mouse-button listener attached in the incomplete window; it quits only on the
	/// press, not on the release.
	/// </summary>
	private void OnQuitTask(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
	{
		if (isDown)
			TaskController.Instance.QuitTask(ActiveTask);
	}

    /// <summary>
    /// Hides the job frame without touching ActiveTask or the cached widgets.
    /// </summary>
    public void HideUI()
    {
        if (null != UIManager.Instance && UIManager.Instance.root != null)
        {
            UIWidget uiFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
            if (uiFrame != null)
            {
                uiFrame.visible = false;
            }
        }
    }

	/// <summary>
	/// A null task tears the HUD down and restores mission icons; any other task becomes ActiveTask
	/// and its slots, title and icon are rebuilt from scratch.
	/// </summary>
	public void SetTask(Task task)
	{
		if(AvatarManager.Instance.activeAvatarObject != null)
		{
			CharacterAnimations animator = AvatarManager.Instance.activeAvatarObject.GetComponent<CharacterAnimations>();
			if(animator != null)
			{
				animator.StopEmoteAnimation();
			}
		}
		
		// With a null task the chat and delivery layouts are destroyed and missions may complete
		// again; mission icons return only when no minigame object exists.
		if(task == null)
		{
			HUDManager.Instance.ToggleTaskHUD(false, null);
			
			RemoveChatBubble("root uiwidget TaskChatLayout");
			RemoveChatBubble("root uiwidget TaskDelivery_Layout");
			
			if(MissionController.Instance != null)
			{
				// Enable NPC mission icon
				if(MiniGameManager.Instance.FindMiniGameObject() == null)
				{
					//show the hud icons if there are no minigames
					MissionController.Instance.ShowIcons(true);
				}
				MissionController.Instance.CanCompleteMissions = true;
			}			

			return;
		}
		
		UIWidget uiFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
		// The frame's task-root script is handed to the HUD manager as the screen to show.
		USMenuScreen screen = uiFrame.GetScript<USTaskRootFrame>();
		HUDManager.Instance.ToggleTaskHUD(true, screen);
		
		// Set before the widgets are filled because ResizeTaskTitle, StartTask, Tick and the quit
		// handlers all read ActiveTask.
		ActiveTask = task;

        //Get the task name & icon
        if (mTaskName != null)
        {
            mTaskName.text = task.TaskTitle;
            mTaskName.visible = true;
        }
        if (mCollectionPopUp != null)
            mCollectionPopUp.visible = false;

        if (mCounter != null)
            mCounter.visible = false;

        if (mAnimationIcon != null)
            mAnimationIcon.visible = false;

        if (mTaskIcon != null)
            mTaskIcon.LoadTexture(TaskWindow.Instance.GetCurrentTaskIconPath());
		
		// Every slot is cleared first so icons from the previous task don't remain in slots the
		// new task leaves unused.
		for(int i = 0; i < mTargetIcons.Count; i++)
		{	
			mTargetIcons[i].ClearIcon();
		}

        //Set the icons up
        int infoCount = 0;
        int iconCount = 0;
        // infoCount walks every info while iconCount advances only for infos shown in the UI;
        // infos [shown, hidden, shown] with three slots fill slots 0 and 1 and leave slot 2 clear.
        while (infoCount < task.mInfos.Count && iconCount < mTargetIcons.Count)
        {
            // With Task_Visible_IconUI false the loop stops at once and all slots stay cleared.
            if(task.Task_Visible_IconUI == false) break;
            if (task.mInfos[infoCount].ShowInUI)
            {
                mTargetIcons[iconCount].SetIcon(task.mInfos[infoCount], task);
                mTargetIcons[iconCount].isDetailedDescription = false;
                // Seeds the matching slot with the target amount and the count already held when
                // the task started.
                SetAmount(task.mInfos[infoCount].Id, task.mInfos[infoCount].CollectAmount, task.mInfos[infoCount].amountCollectedAtStart);
                ++iconCount;
            }
            ++infoCount;
        }

        UIWidget jobFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
        if (jobFrame != null)
            jobFrame.BringToBack();

        ResizeTaskTitle();

        if (mExitButton != null)
        {
            mExitButton.visible = task.TaskCloseButtonVisible;
        }
		
		// Group-play progress is hidden whenever a new task is set.
		ToogleVisibility(mPlayersContainer, false);
	}
	
	/// <summary>
	/// A null sub-task only switches the GUI state back to Main; while the collection animation
	/// runs the sub-task is stored and nothing is redrawn.
	/// </summary>
	public void SetSubTask(Task task)
	{
		if(task == null){
			GUIStateManager.Instance.currentState = GUIStateManager.State.Main;
			return;
		}
		
		if(mCollectionAnimation)
		{
			mNextTask = task;
			return;
		}

		GUIStateManager.Instance.currentState = GUIStateManager.State.Task;
		
		for (int i = 0; i < mTargetIcons.Count; ++i)
			mTargetIcons[i].ClearIcon();
		
		// Same two-cursor fill as SetTask, but this loop doesn't consult Task_Visible_IconUI.
		for (int infoCount = 0, iconCount = 0; infoCount < task.mInfos.Count && iconCount < mTargetIcons.Count; ++infoCount)
		{
			if (task.mInfos[infoCount].ShowInUI)
			{
				mTargetIcons[iconCount].SetIcon(task.mInfos[infoCount], task);
                mTargetIcons[iconCount].isDetailedDescription = false;
                SetAmount(task.mInfos[infoCount].Id, task.mInfos[infoCount].CollectAmount, task.mInfos[infoCount].amountCollectedAtStart);
                ++iconCount;
			}
		}
	}
	
	/// <summary>
	/// Re-seeds the counts of every visible info; SetAmount matches each one to its slot by item
	/// Id.
	/// </summary>
	private void SetCollectedAmount(Task task)
	{
		for (int infoCount = 0; infoCount < task.mInfos.Count; ++infoCount)
		{
			if (task.Task_Visible_IconUI && task.mInfos[infoCount].ShowInUI)
                SetAmount(task.mInfos[infoCount].Id, task.mInfos[infoCount].CollectAmount, task.mInfos[infoCount].amountCollectedAtStart);
		}
	}

	/// <summary>
	/// Needs ActiveTask already set by SetTask; a TimeLimit of zero or less hides the timer box
	/// instead of starting a countdown.
	/// </summary>
	public void StartTask(){
		// Setup task time limit
		if (ActiveTask.TimeLimit > 0)
		{
			mCurrentTime = ActiveTask.TimeLimit;
			timer = TimerMessage.Get("TaskTimeLimit");
			timer.Initialize(Tick,1f,0);		
		}
		else
			TimerVisible(false);
		
	}
		
	/// <summary>
	/// Fades the hint in or out by attaching the matching fade script; nothing happens while
	/// mTaskHint is null.
	/// </summary>
	public void ShowTaskHint(bool show)
	{
		if(mTaskHint != null)
		{
			if(show)
				mTaskHint.AddScript<USFadeIn>();
			else
				mTaskHint.AddScript<USFadeOut>();
		}
	}
	
	/// <summary>
	/// Stores the target in mAmount, then updates only the first slot whose itemID matches, because
	/// of the break. Each group-play line gets "start/total" appended to its current text, so an
	/// empty line becomes "0/5" for a start of 0 and a total of 5.
	/// </summary>
	public void SetAmount(string itemID, int amount, int amountAtStart)
	{
        mAmount = amount;
		foreach (TaskItemDisplay display in mTargetIcons)
		{
            if (display.itemID == itemID)
            {
                display.itemsCollected = amountAtStart;
                display.TotalAmount = amount;
                break;
            }
        }
		foreach (UITextArea text in playersProgress)
		{
			text.text = text.text + amountAtStart + "/" + amount;
		}
	}
	/// <summary>
	/// Most recent target passed to SetAmount; PushMeter uses it as the denominator for every
	/// player's progress line.
	/// </summary>
	int mAmount;
	
	/// <summary>
	/// Notifies "UpdatedTaskItemDisplay" exactly once per call. For the local player the matching
	/// slot's count rises by one and either the pop-up animation plays or the slot updates at once;
	/// other players only advance their text line.
	/// </summary>
	public void PushMeter(GSFOID player, TaskPushInfo info)
	{
		if (player == ClientManager.Instance.player.oid)
		{
			foreach (TaskItemDisplay display in mTargetIcons)
			{
				if (display.taskItemOID == info.oid)
				{
					// Raised before the animation so SetSubTask and DisplayGoToNpcAlert hold off
					// until ResetFlags clears it; it is raised even when the count has passed the
					// target.
					mCollectionAnimation = true;
                    ++display.itemsCollected;


                    if (mCollectionItem != null)
                        mCollectionItem.visible = false;
                    if (mNpcCollectionItem != null)
                        mNpcCollectionItem.visible = false;

                    // The NPC picture is used only when the slot holds an NPC item and that widget
                    // exists; otherwise the regular item picture is used.
                    UIPicture collectionItem = (mNpcCollectionItem != null && display.npcItem) ? mNpcCollectionItem : mCollectionItem;
                    // The pop-up plays only while the new count is within the target (6 of 5 skips
                    // it) and every counter part exists; otherwise the slot just refreshes its
                    // amount.
                    if (display.itemsCollected <= display.itemsToCollect && mCollectionPopUp != null && collectionItem != null 
                            && mCounter != null && mOf != null && mSlot1 != null && mSlot2 != null && mSlot3 != null && mSlot4 != null && mAnimationIcon != null)
                    {
                        // The pop-up, counter and animation icon are hidden so the new animation
                        // starts from a hidden state.
                        mCollectionPopUp.visible = false;
                        mCounter.visible = false;
                        mAnimationIcon.visible = false;
                        
                        collectionItem.visible = true;
                        collectionItem.texture = display.texture;
                        
                        // Sets the digit faces and counter position before the fader brings the
                        // pop-up in.
                        SetupCollectionText(display.itemsCollected, display.itemsToCollect);
                        //Check the fader, if it exists update the display
						USFadeInAndOut fader = mCollectionPopUp.GetScript<USFadeInAndOut>();
						// A fader still attached from an earlier pickup has its slot refreshed
						// first, so that pickup's count shows before the new fader takes over.
						if(fader != null && fader.goToNextTaskCallback.Target is TaskItemDisplay)
						{
							TaskItemDisplay taskDisplay = (TaskItemDisplay) fader.goToNextTaskCallback.Target;
							taskDisplay.UpdateAmount(null);
						}
						
                        fader = mCollectionPopUp.AddScript<USFadeInAndOut>();
                        // The pop-up waits the pushed animation length, then hands both pictures
                        // to the slot's MoveItemImage.
                        fader.startDelay = info.animationLength;
                        fader.fadedInCallback = display.FadedInCallback;
                        fader.goToNextTaskCallback = display.MoveItemImage;
                        fader.callbackData = new UIPicture[] {collectionItem, mAnimationIcon};

                        // Guide arrows are hidden while the pop-up plays.
                        ArrowManager.Instance.Show(false);                        
                    }
                    else
                    {
                        display.UpdateAmount(null);
                    }
					
					NotificationService<TaskPushInfo>.Notify("UpdatedTaskItemDisplay", info);
                    return;
                }
			}	
		}

		NotificationService<TaskPushInfo>.Notify("UpdatedTaskItemDisplay", info);

        // My collection display has finished but this will be used for group play
        int playerCount = playersOid.IndexOf(player);
        if (playerCount < 0)
            return;
        UITextArea text = playersProgress[playerCount];

        if (text == null)
            return;
        text.text = (int.Parse(text.text.Split(seps, StringSplitOptions.None)[0]) + 1).ToString() + "/" + mAmount;
	}
	
	/// <summary>
	/// True only for a slot whose OID matches and whose count equals its target exactly, with that
	/// target written to total; 6 of 5 returns false.
	/// </summary>
	public bool IsCompleted(TaskPushInfo info, ref int total)
	{
		foreach (TaskItemDisplay display in mTargetIcons)
		{
			if (display == null)
				continue;
			
			if(display.taskItemOID == info.oid && display.itemsCollected == display.itemsToCollect)
			{
				total = display.itemsToCollect;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Slot i is paired with info i, whether or not the info is shown in the UI, and its start
	/// count is reset to 0. Because SetAmount matches by Id, a hidden info simply finds no slot.
	/// </summary>
	public void ResetCollectedCnt(Task task)
	{
		int iconCount = 0;
        for (int infoCount = 0; infoCount < mTargetIcons.Count; ++infoCount)
		{
			if(iconCount < task.mInfos.Count)
				SetAmount(task.mInfos[iconCount].Id, task.mInfos[iconCount].CollectAmount, 0);
			
			iconCount++;
		}
	}
	
	/// <summary>
	/// Opens the animation gate again and drops the pending completed task; mNextTask is left as it
	/// is.
	/// </summary>
	public void ResetFlags()
	{
		mCollectionAnimation = false;
		mCompletedTask = null;
	}
	
	/// <summary>
	/// Two-digit counter: 3 of 12 leaves Slot1 blank, sets Slot2 to 3, Slot3 to 1 and Slot4 to 2,
	/// and shifts the counter left. 3 of 5 shows 5 in Slot3 with Slot4 blank. A value over 99
	/// yields a multi-digit tens name, for example 123 gives "Icon Number12".
	/// </summary>
	private void SetupCollectionText(int itemsCollected, int itemsToCollect)
	{
		if(itemsCollected > 9)
		{
			mSlot1.SetFace("Icon Number" + itemsCollected/10, true);
			mSlot2.SetFace("Icon Number" + itemsCollected%10, true);
		}
		else
		{
			mSlot1.SetFace(string.Empty, true);
			mSlot2.SetFace("Icon Number" + itemsCollected, true);
		}

		if(itemsToCollect > 9)
		{
			mSlot3.SetFace("Icon Number" + itemsToCollect/10, true);
			mSlot4.SetFace("Icon Number" + itemsToCollect%10, true);

		}
		else
		{
			mSlot3.SetFace("Icon Number" + itemsToCollect, true);
			mSlot4.SetFace(string.Empty, true);
		}

		mSlot2.SetFace("Icon Number" + itemsCollected%10, true);

		// The shift applies only when the collected count has one digit and the target has two;
		// every other case sets the edge back to the recorded base.
		if(itemsCollected <= 9 && itemsToCollect > 9)
		{
			mCounter.region.SetLeft(mCounter.region.left.mRelative, mCounterPos - mSlotShift);
		}
		else
		{
			mCounter.region.SetLeft(mCounter.region.left.mRelative, mCounterPos);
		}
	}
	
	/// <summary>
	/// Picks the picture the same way PushMeter does and grows it from a point at its own centre;
	/// the counter is hidden until that zoom completes and ZoomInCollectedItemCounter runs.
	/// </summary>
	public void ZoomInCollectedItem(bool npcItem)
	{
		if(mCollectionItem != null && (!npcItem || mNpcCollectionItem == null) )
			ZoomInWidget(mCollectionItem, ZOOM_DURATION, ZoomInCollectedItemCounter, null);
        else if(mNpcCollectionItem != null && npcItem)
            ZoomInWidget(mNpcCollectionItem, ZOOM_DURATION, ZoomInCollectedItemCounter, null);


        if (mCounter != null)
			mCounter.visible = false;
	}
	
	/// <summary>
	/// All five counter parts shrink toward a 2-by-2 box at mOf's centre; only mOf's completion
	/// hides the counter, and each part's region is restored by OnZoomCompletion.
	/// </summary>
	public void ZoomOutCounter()
	{
		float left = mOf.region.left.mAbsolute;
		float right = mOf.region.right.mAbsolute;
		float top = mOf.region.top.mAbsolute;
		float bottom = mOf.region.bottom.mAbsolute;
		// Example: mOf spanning left 100, right 140, top 20, bottom 40 gives the box (119, 121,
		// 29, 31).
		Vector4 zero = new Vector4((left + right)/2f - 1f, (left + right)/2f + 1f, (top + bottom)/2f - 1f, (top + bottom)/2f + 1f);
		
		//Dividing into 5 parts to reduce the long trip.
		ZoomOutWidget(mOf, ZOOM_DURATION, zero, ZoomOutCounterDone, null);
		ZoomOutWidget(mSlot1, ZOOM_DURATION, zero, null, null);
		ZoomOutWidget(mSlot2, ZOOM_DURATION, zero, null, null);
		ZoomOutWidget(mSlot3, ZOOM_DURATION, zero, null, null);
		ZoomOutWidget(mSlot4, ZOOM_DURATION, zero, null, null);

    }
	
	public void RestoreQuitButton()
	{
			if (mExitButton != null)
			{
				mExitButton.visible = true;
			}
	}
	
	/// <summary>
	/// Shows the counter, then grows all five parts out of the 2-by-2 box at mOf's centre, the
	/// reverse of ZoomOutCounter.
	/// </summary>
	private void ZoomInCollectedItemCounter(object param)
	{
		mCounter.visible = true;
		float left = mOf.region.left.mAbsolute;
		float right = mOf.region.right.mAbsolute;
		float top = mOf.region.top.mAbsolute;
		float bottom = mOf.region.bottom.mAbsolute;
		Vector4 position = new Vector4((left + right)/2f - 1f, (left + right)/2f + 1f, (top + bottom)/2f - 1f, (top + bottom)/2f + 1f);

		//Dividing into 5 parts to reduce the long trip.
		ZoomInWidget(mOf, ZOOM_DURATION, position, null, null);
		ZoomInWidget(mSlot1, ZOOM_DURATION, position, null, null);
		ZoomInWidget(mSlot2, ZOOM_DURATION, position, null, null);
		ZoomInWidget(mSlot3, ZOOM_DURATION, position, null, null);
		ZoomInWidget(mSlot4, ZOOM_DURATION, position, null, null);

	}
	
	/// <summary>
	/// When the named layout exists, the radial menu camera is deactivated before the layout is
	/// destroyed.
	/// </summary>
	private void RemoveChatBubble(string rootName)
	{
        UIWidget root = UIManager.Instance.root.FindWidget(rootName);
        if (root != null)
        {
            RadialMenuManager.Instance.DeactivateCamera(true);
            root.DestroySelf();
        }
    }

    /// <summary>
    /// Shared by every zoom in this class.
    /// </summary>
    private const float ZOOM_DURATION = 0.25f;
	/// <summary>
	/// Grows the widget from a 2-by-2 box at its own centre to its current region.
	/// </summary>
	private void ZoomInWidget(UIWidget widget, float duration, USMoveAndScaleWidget.CompletionCallback completionCallback, object callbackData)
	{
		float left = widget.region.left.mAbsolute;
		float right = widget.region.right.mAbsolute;
		float top = widget.region.top.mAbsolute;
		float bottom = widget.region.bottom.mAbsolute;
		Vector4 intermediatePosition = new Vector4((left + right)/2f - 1, (left + right)/2f + 1, (top + bottom)/2f - 1, (top + bottom)/2f + 1);
		ZoomInWidget(widget, duration, intermediatePosition, completionCallback, callbackData);
	}
	
	/// <summary>
	/// The widget's current region is the end of the move and is also saved in ZoomData, so
	/// OnZoomCompletion can set the exact final edges. Any earlier mover is removed first so that
	/// two animations don't drive the same widget.
	/// </summary>
	private void ZoomInWidget(UIWidget widget, float duration, Vector4 startPosition, USMoveAndScaleWidget.CompletionCallback completionCallback, object callbackData)
	{
		widget.RemoveScript<USMoveAndScaleWidget>();
		float left = widget.region.left.mAbsolute;
		float right = widget.region.right.mAbsolute;
		float top = widget.region.top.mAbsolute;
		float bottom = widget.region.bottom.mAbsolute;
		
		// ZoomData is a struct, so this record is boxed into a separate copy when it is passed as
		// the callback parameter.
		ZoomData data;
		
		data.widget = widget;
		data.hideWidget = false;
		data.left = left;
		data.right = right;
		data.top = top;
		data.bottom = bottom;
		data.callback = completionCallback;
		data.callData = callbackData;
		
		Vector4 endPosition = new Vector4(left, right, top, bottom);
		
		USMoveAndScaleWidget mover = widget.AddScript<USMoveAndScaleWidget>();
		widget.visible = false;
		mover.MoveWidget(startPosition, endPosition, 0f, duration, OnZoomCompletion, data);
	}
	
	/// <summary>
	/// Moves from the current region to endPosition, then hides the widget and sets its original
	/// region back, so a later zoom-in starts from the true layout. The counter is made visible so
	/// that its parts show while they shrink.
	/// </summary>
	private void ZoomOutWidget(UIWidget widget, float duration, Vector4 endPosition, USMoveAndScaleWidget.CompletionCallback completionCallback, object callbackData)
	{
		widget.RemoveScript<USMoveAndScaleWidget>();
		float left = widget.region.left.mAbsolute;
		float right = widget.region.right.mAbsolute;
		float top = widget.region.top.mAbsolute;
		float bottom = widget.region.bottom.mAbsolute;
		
		ZoomData data;
		
		data.widget = widget;
		data.hideWidget = true;
		data.left = left;
		data.right = right;
		data.top = top;
		data.bottom = bottom;
		data.callback = completionCallback;
		data.callData = callbackData;
			
		Vector4 startPosition = new Vector4(left, right, top, bottom);
		
		USMoveAndScaleWidget mover = widget.AddScript<USMoveAndScaleWidget>();
		mCounter.visible = true;
		widget.visible = true;
		mover.MoveWidget(startPosition, endPosition, 0f, duration, OnZoomCompletion, data);
	}
	
	/// <summary>
	/// Sets each edge back to its saved absolute value while keeping the widget's relative anchor,
	/// then hides the widget for zoom-outs before running the optional callback.
	/// </summary>
	private void OnZoomCompletion(object param)
	{
		ZoomData data = (ZoomData)param;

		UIWidget widget = data.widget;

		widget.region.SetLeft(widget.region.left.mRelative, data.left);
		widget.region.SetRight(widget.region.right.mRelative, data.right);
		widget.region.SetTop(widget.region.top.mRelative, data.top);
		widget.region.SetBottom(widget.region.bottom.mRelative, data.bottom);

        if(data.hideWidget)
            widget.visible = false;

        if (data.callback != null)
			data.callback(data.callData);
	}
	
	/// <summary>
	/// Called only from mOf's zoom-out, so the counter is hidden once, after the anchor part
	/// finishes.
	/// </summary>
	private void ZoomOutCounterDone(object param)
	{
		mCounter.visible = false;
	}
	
	private void TimerVisible(bool isVisible)
	{
		ToogleVisibility(mTimerBox, isVisible);
	}
	
	/// <summary>
	/// Decrements before displaying, so a TimeLimit of 30 first shows 29. At zero or below the
	/// timer is disabled and an active task is failed.
	/// </summary>
	private void Tick()
	{		
		//displays countdown time
		mCurrentTime--;
		
		if(mTime != null)
		{	
			if(ActiveTask.TimeLimit > 0)
			{
				mTime.text = mCurrentTime.ToString();
				TimerVisible(true);
			}
			else
				TimerVisible(false);
		}
		
		if(mCurrentTime <= 0)
		{
			timer.Disable();
			
			if(ActiveTask != null && ActiveTask.Status == Task.StatusType.Active)
				TaskController.Instance.FailTask(ActiveTask);
		}
	}
	
	/// <summary>
	/// When showing, the parent goes visible first and its direct children follow in reverse order;
	/// when hiding, the children go first and the parent last. Grandchildren are not touched.
	/// </summary>
	public void ToogleVisibility(UIWidget pWidget, bool pShouldShow)
	{
		if(pWidget == null)
			return;
		
		if (pShouldShow)
			pWidget.visible = pShouldShow;
		
		if (pWidget.children != null)
		{
			List<UIWidget> children = new List<UIWidget>(pWidget.children);
			// Reverse works on a copy, so the widget's own child list keeps its order.
			if(pShouldShow)
				children.Reverse();
			foreach (UIWidget widget in children)
			{
				widget.visible = pShouldShow;
			}
		}
		
		if (!pShouldShow)
			pWidget.visible = pShouldShow;
	}
	
	public void AddTaskAvailableAlert(Texture2D npcTexture, string zoneName)
	{
		if(newTaskNPC == null)
        {
            Debug.LogWarning("not showing new task");
            return;
		}
	}

	/// <summary>
	/// Marks setup finished, so whichever of this call and the first show request arrives second
	/// actually displays the alert.
	/// </summary>
	public void ApplyPortrait(Texture2D snapshot)
	{
		newTaskpic.texture = snapshot;
		finishedSetupNewTaskAlert = true;
		DisplayNewTaskAvailable();
	}

	/// <summary>
	/// Needs both flags. The shown alert gets a fade-out-and-destroy script with a delay of 4.
	/// </summary>
	public void DisplayNewTaskAvailable() {
		if(!canShowNewTaskAlert || !finishedSetupNewTaskAlert)
			return;
		
		ToogleVisibility(newTaskAvailableWidget, true);
		USFadeOutAndDestroy fade = newTaskAvailableWidget.AddScript<USFadeOutAndDestroy>();
		if(fade != null)
		{
			fade.delay = 4f;
		}
	}
	
	/// <summary>
	/// The alert is only stored while a collection animation runs; StartDisplayGoToNpcAlert must
	/// then be called to show it.
	/// </summary>
	public void DisplayGoToNpcAlert(Task task)
	{
        Debugger.LogWarning("DisplayGoToNpcAlert");
        
        // Need delay to display alert after all the rewards are given
        mCompletedTask = task;
        if(!mCollectionAnimation)
            StartDisplayGoToNpcAlert();
    }
    
    /// <summary>
    /// Does nothing without a pending completed task, a current task and an NPC controller. The
    /// task title is hidden, and the window opens unless a reward sequence is active, with the NPC
    /// name's first letter upper-cased ("chef" becomes "Chef").
    /// </summary>
    public void StartDisplayGoToNpcAlert()
    {
        if (mCompletedTask == null)
            return;
        
        if (TaskController.Instance.currentTask == null)
        {
            return;
        }
        
        goToNPCController = mCompletedTask.NpcController;
        if(goToNPCController != null)
        {
            string npcName = goToNPCController.npcEntityName;
            
            UIWidget uiFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
            ToogleVisibility(uiFrame.FindWidget("TaskTitle"), false);

            if (!RewardSequenceManager.Instance.isActive)
                TaskWindow.Instance.Show(TaskWindow.TaskWindowType.TaskMinigameComplete, GoToNPCCallback, null, null, mCompletedTask.TaskTitle, new string[] { char.ToUpper(npcName[0]) + npcName.Substring(1) });
        }
    }

    /// <summary>
    /// The NPC name is cleaned before display: every "(Clone)" and "NPC" is removed and the first
    /// letter upper-cased, so "chefNPC(Clone)" becomes "Chef". Without a controller an empty name
    /// is passed.
    /// </summary>
    public void DisplayTaskIncomplete(Task task)
    {
        string taskNpcName = string.Empty;

        goToNPCController = task.NpcController;
        if (goToNPCController != null)
        {
            taskNpcName = goToNPCController.npcEntityName;
            if (taskNpcName.Contains("(Clone)"))
            {
                taskNpcName = taskNpcName.Replace("(Clone)", string.Empty);
            }
            if (taskNpcName.Contains("NPC"))
            {
                taskNpcName = taskNpcName.Replace("NPC", string.Empty);
            }
            if (taskNpcName.Length > 0)
            {
                taskNpcName = char.ToUpper(taskNpcName[0]) + taskNpcName.Substring(1);
            }
        }
        
        UIWidget uiFrame = UIManager.Instance.root.FindWidget("root uiwidget JobFrame_Layout");
        ToogleVisibility(uiFrame.FindWidget("TaskTitle"), false);
        TaskWindow.Instance.Show(TaskWindow.TaskWindowType.TaskMinigameIncomplete, GoToTaskMinigameIncompleteCallback, null, null, task.TaskTitle, new string[] { taskNpcName });
    }
	
	/// <summary>
	/// Destroys the go-to-NPC or incomplete window last stored by a load callback.
	/// </summary>
	public void CloseGoToNpcWindow()
	{
		if(goToNPCalertWidget != null)
			goToNPCalertWidget.DestroySelf();
	}
	
	/// <summary>
	/// Only sets the title text and visibility from ActiveTask, which must be non-null.
	/// </summary>
	private void ResizeTaskTitle() {
		if(mTaskName != null)
		{
			mTaskName.text = ActiveTask.TaskTitle;
            mTaskName.visible = true;
		}
	}
	
	/// <summary>
	/// Measures the height the text needs at its current width and returns if it is below minSize.
	/// Otherwise the text's bottom is set to that height, the listed bottoms grow by the
	/// difference, the listed widgets move down and the container moves up. Example: need 80,
	/// current 60, min 60 gives a difference of 20.
	/// </summary>
	public static void ResizeHeightTextWidget(UITextArea textArea, List<UIWidget> resizeBottom, List<UIWidget> changePosition, int minSize, UIWidget container)
	{
		int font_size = (int) textArea.font.GetHeight(textArea.text, textArea.relativeRect.width);
		if (font_size < minSize) return;
		int size_difference = font_size - (int) textArea.relativeRect.height;
		textArea.region.SetBottom(0, textArea.region.top.mAbsolute + font_size);
		foreach (UIWidget widget in resizeBottom)
			widget.region.SetBottom(0, widget.region.bottom.mAbsolute + size_difference);
		foreach (UIWidget widget in changePosition)
			widget.position = new Vector2(widget.position.x, widget.position.y + size_difference);
		if (container != null)
			container.position = new Vector2(container.position.x, container.position.y - size_difference);
	}
	
	/// <summary>
	/// Stores the NPC for teleporting and looks up its zone by OID; an unknown zone only logs an
	/// error.
	/// </summary>
	private void HandleTextureLoaded(string path, object texture, object pNPC) {
		GSFNPC npc = pNPC as GSFNPC;
		USTeleport.npc = npc;
		string zoneName = null;
		foreach (GSFZone zone in ZoneManager.Instance.zones)
		{
			if (zone.oid == npc.zoneId)
			{
				zoneName = zone.name;
				break;
			}
		}
		if (zoneName != null)
		{
			AddTaskAvailableAlert(texture as Texture2D, zoneName);
		}
		else
			Debug.LogError("Error loading new task available alert.");


	}
	
	/// <summary>
	/// Recursively puts the object and all its descendants on the NPC raycast layer.
	/// </summary>
	private void ChangeLayer(GameObject go)
	{
		go.layer = RaycastLayer.NPC;
		foreach (Transform child in go.transform)
			ChangeLayer(child.gameObject);
	}
	
	/// <summary>
	/// The first show request only enables the alert and tries to display it; after that, calls
	/// toggle the widget directly. Hiding works either way.
	/// </summary>
	public void ToggleNewTaskAlertVisibility(bool visible)
	{
		if(!canShowNewTaskAlert && visible)
		{
            canShowNewTaskAlert = true;
            DisplayNewTaskAvailable();
			return;
		}
		
		ToogleVisibility(newTaskAvailableWidget, visible);
	}

    public void ClearTaskIcons()
    {
        foreach (TaskItemDisplay display in mTargetIcons)
        {
            display.ClearIcon();
        }
    }
	
	/// <summary>
	/// Sets only each widget's own flag, without cascading to children as ToogleVisibility does.
	/// </summary>
	public void ShowAll(bool visible)
	{
		if(mPlayersContainer!=null)
			mPlayersContainer.visible = visible;
		if(mTime!=null)
			mTime.visible = visible;
		if(mExitButton!=null)
			mExitButton.visible = visible;
		if(mTimerBox!=null)
			mTimerBox.visible = visible;
        if (mTaskName != null)
            mTaskName.visible = visible;
		if(newTaskpic!=null)
			newTaskpic.visible = visible;
		if(newTaskAvailableWidget!=null)
			newTaskAvailableWidget.visible = visible;
		if(goToNPCalertWidget!=null)
			goToNPCalertWidget.visible = visible;
	}
	
	public void ShowCancelButton(bool visible)
	{
		if(mExitButton!=null)
			mExitButton.visible = visible;
	}

	/// <summary>
	/// Removes the same listeners Init added and clears the slot list, since Init appends to it and
	/// would otherwise duplicate slots.
	/// </summary>
	public void CleanUp()
	{
		NotificationService<Task>.RemoveListener("CurrentTaskSetted",SetTask);
		NotificationService<Task>.RemoveListener("CurrentSubTaskSet",SetSubTask);
		NotificationService<Task>.RemoveListener("CollectedAmountSet",SetCollectedAmount);
		NotificationService<Task>.RemoveListener("TaskError",SetNullTask);
		NotificationService<Task>.RemoveListener("TaskCompletedGoToNpc", DisplayGoToNpcAlert);
		NotificationService<TaskPushInfo>.RemoveListener("TaskStatusPushed", taskStatusPush);
        NotificationService<Task>.RemoveListener("TaskIncomplete", DisplayTaskIncomplete);
        mTargetIcons.Clear();
	}

	/// <summary>
	/// Picks one random NPC from the response and loads each image asset whose name contains
	/// "Portraits". An empty asset list under any key returns immediately, skipping the keys after
	/// it.
	/// </summary>
	public void GetNpcsWithQuestOfferCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetNpcsWithQuestOfferSvc.GSFResponse npcList = (GSFGetNpcsWithQuestOfferSvc.GSFResponse)response.Body;
		if (npcList.npcs == null || npcList.npcs.Count == 0)
		{
			return;
		}
		// The integer Range excludes its upper bound, so the index is always valid for a non-empty
		// list.
		int random = UnityEngine.Random.Range(0, npcList.npcs.Count);
		GSFNPC npc = npcList.npcs[random];

		foreach (KeyValuePair<string, List<GSFAsset>> kvp in npc.assetMap)
		{
			if (kvp.Value.Count <= 0) return;
			switch(kvp.Key)
			{
			case "Images":
				foreach (GSFAsset pair in kvp.Value)
				{
					if (pair.resName.Contains("Portraits"))
					{
                        DownloadManager.LoadAsset(pair, HandleTextureLoaded, typeof(Texture2D), npc, true, false);
					}
				}
				break;
				
			default:
				break;
			}
		}
	}

    /// <summary>
    /// A button label of exactly three words supplies the last word as the portrait name, so
    /// "Return to Chef" loads "UI/Skins/NPC_Portraits/NPC_Chef.png". Otherwise the labels become
    /// "Return", the teleport button quits the task and the icon comes from the owning mission.
    /// </summary>
    private void GoToTaskMinigameIncompleteCallback(string path, UIWidget root, object param)
    {

        goToNPCalertWidget = root;
        UIWidget button = root.FindWidget("Return to NPC");
        UITextArea npcName = button.FindWidget("NPC Name") as UITextArea;
        string[] npcNameSplit = npcName.text.Split(' ');
        string name = (npcNameSplit.Length == 3) ? npcName.text.Split(' ')[npcNameSplit.Length - 1] : string.Empty;

        UIPicture npcIcon = root.FindWidget("NPC Icon") as UIPicture;
        if (name != string.Empty)
        {
            if (npcIcon != null)
                npcIcon.LoadTexture("UI/Skins/NPC_Portraits/NPC_" + name + ".png");
        }
        else
        {
            foreach (UIWidget widget in button.children)
            {
                if (widget is UITextArea)
                {
                    ((UITextArea)widget).text = "Return";
                }
            }

            UIButton redTeleportButton = button.FindWidget("NPC Green") as UIButton;

            if (redTeleportButton != null)
            {
                if (redTeleportButton.GetScript<USTeleportToNpc>() != null)
                {
                    redTeleportButton.RemoveScript<USTeleportToNpc>();
                }

                // The four-argument listener binds to the OnQuitTask overload that checks isDown.
                redTeleportButton.AddScript<USEventListener>().onMouseButton = OnQuitTask;
            }

            if (npcIcon != null)
            {
                if(TaskController.Instance.currentMission != null)
                {
                    // Finds the mission with a step whose id equals the current mission's id,
                    // comparing through ToLong.
                    foreach (GSFOID key in MissionController.Instance.missions.Keys)
                    {
                        foreach (GSFOID stepKey in MissionController.Instance.missions[key].steps.Keys)
                        {
                            if (stepKey.ToLong() == TaskController.Instance.currentMission.Id.ToLong())
                            {
                                MissionController.Mission targetMission = new MissionController.Mission();
                                if (MissionController.Instance.missions.TryGetValue(key, out targetMission) && targetMission.imagePic != null && null != targetMission.imagePic.texture)
                                {
                                    // With a mission image the icon is nudged 3 left and 14 down
                                    // before the texture is set.
                                    npcIcon.relativeRect = new Rect(npcIcon.relativeRect.xMin - 3, npcIcon.relativeRect.yMin + 14, npcIcon.relativeRect.width, npcIcon.relativeRect.height);
                                    npcIcon.texture = targetMission.imagePic.texture;
                                }

                                // Leaves only the step loop; the outer loop goes on checking the
                                // remaining missions.
                                break;
                            }
                        }
                    }
                }
            }
        }

        // The face depends on the mode: treasure hunt, a quest with step assets, or a plain task.
        UISubPicture youCanDoItIcon = root.FindWidget("You Can Do It Icon") as UISubPicture;
        if (youCanDoItIcon != null)
        {
            if (TaskWindow.Instance.isTreasureHunt)
            {
                youCanDoItIcon.SetFace("Icon youCanTreasure", true);
            }
            else if (TaskController.Instance.quest != null && TaskController.Instance.quest.questStepsAssets != null && TaskController.Instance.quest.questStepsAssets.Count > 0)
            {
                youCanDoItIcon.SetFace("Icon youCanStory", true);
            }
            else
            {
                youCanDoItIcon.SetFace("Icon youCanTask", true);
            }
        }

        // Slides the window from offset (0, 0) to (0, 240), anchored on its top-right edge, over
        // 1.25 with BackEaseOut.
        USTween tween = root.AddScript<USTween>();
        tween.tweenEdge.Set(USGUIBackdrop.Edge.TopRight);
        tween.Start(new Vector2(0f, 0f), new Vector2(0f, 240f), 1.25f, TweenInterpolation.BackEaseOut, 0f);
    }

    /// <summary>
    /// If the player is already within the NPC's radius and the task doesn't require a teleport
    /// back for its reward, the window is skipped and the teleport script acts at once. Otherwise
    /// the portrait and label are set from the NPC name in the text.
    /// </summary>
    private void GoToNPCCallback(string path, UIWidget root, object param)
    {
        goToNPCalertWidget = root;

        if ( mCompletedTask != null && mCompletedTask.NpcController != null && mCompletedTask.NpcController.IsInsideRadius() && !TaskController.Instance.viewingTask.TeleportBackForReward )
        {
            USTeleportToNpc script = root.AddScript<USTeleportToNpc>();
            script.QuitOrStartRewardSequence();                 // Don't wait for popup. Just quit task or start reward sequence and then destroy this widget.
            script.DestroySelf();
            return;
        }

        // Cleared so that a later StartDisplayGoToNpcAlert finds nothing pending.
        mCompletedTask = null;
        UIWidget node = root.FindWidget("Button Text");
        UITextArea textNode = node.FindWidget("NPC Name") as UITextArea;
        // Removing "Return to " leaves the bare name used in the portrait path; "Return to Chef"
        // gives "Chef".
        string[] npcName = new string[] { textNode.text.Replace("Return to ", string.Empty) };
        if (npcName[npcName.Length - 1] != null)
        {
            UIPicture npcImageIco = root.FindWidget("NPC Icon") as UIPicture;
            if (npcImageIco != null)
                npcImageIco.LoadTexture("UI/Skins/NPC_Portraits/NPC_" + npcName[npcName.Length - 1] + ".png");
        }

        // The label is rebuilt from its last word only, so a longer label such as "Return to the
        // Chef" becomes "Return to Chef".
        string[] split = textNode.text.Split(' ');
        textNode.text = "Return to " + split[split.Length - 1];
        textNode.SetDirty();

        UISubPicture greatJobIcon = root.FindWidget("Great Job Icon") as UISubPicture;
        if (greatJobIcon != null)
        {
            if (TaskWindow.Instance.isTreasureHunt)
            {
                greatJobIcon.SetFace("Icon greatJobTreasure", true);
            }
            else if ( TaskController.Instance.quest != null && TaskController.Instance.quest.questStepsAssets != null && TaskController.Instance.quest.questStepsAssets.Count > 0)
            {
                greatJobIcon.SetFace("Icon greatJobStory", true);
            }
            else
            {
                greatJobIcon.SetFace("Icon greatJobTask", true);
            }
                             
            // The dock sound plays once its clip has loaded, through OnAudioLoaded.
            SoundManager.Instance.LoadAudioClip("dock_up.mp3", OnAudioLoaded, null, false);
        }

        USTween tween = root.AddScript<USTween>();
        tween.tweenEdge.Set(USGUIBackdrop.Edge.TopRight);
        tween.Start(new Vector2(0f, 0f), new Vector2(0f, 240f), 1.25f, TweenInterpolation.BackEaseOut, 0f);
    }
	
	/// <summary>
	/// Caches the alert widgets and hides the alert, then applies the portrait, which displays it
	/// only if showing is already allowed. Finally it fits the bubble to its text.
	/// </summary>
	private void AddNewTaskAvailableCallback(string path, UIWidget root, object param)
    {
		newTaskpic = root.FindWidget("Port Placeholder") as UIPicture;
		
		newTaskAvailableWidget = root.FindWidget("New task");
		ToogleVisibility(newTaskAvailableWidget, false);
		
		if(newTaskpic != null)
		{
			ApplyPortrait(newTaskNPC);
		}

		UIWidget popup = root.FindWidget("PopUp");
		UITextArea bodyText = root.FindWidget("Body") as UITextArea;
		UIWidget playerBubble = root.FindWidget("Player Bubble");
		UIWidget pointer = root.FindWidget("ChatPointerLeft");
		UIWidget fini = root.FindWidget("Quest Fini");
		if (newTaskAvailableWidget != null && popup != null && bodyText != null &&  playerBubble != null && pointer != null)
		{
			List<UIWidget> resizeBottom = new List<UIWidget>();
			resizeBottom.Add(newTaskAvailableWidget);
			resizeBottom.Add(popup);
			resizeBottom.Add(playerBubble);
			List<UIWidget> isChangePosition = new List<UIWidget>();
			isChangePosition.Add(pointer);
			isChangePosition.Add(fini);
			// Using the current height as minSize means the bubble can only grow; equal heights
			// pass with a difference of 0.
			ResizeHeightTextWidget(bodyText, resizeBottom, isChangePosition, (int)(bodyText.relativeRect.height), null);
		}
		
	}

	/// <summary>
	/// Holds one registration at a time in triggerEvent, which TriggerAlert unregisters when the
	/// event fires.
	/// </summary>
	private void AssignCallback(string name, EventDelegate.EvntDelegate onEventCallBack)
	{
		triggerEvent = new EventDelegate();
		triggerEvent.eventName = name;
		triggerEvent.callback = onEventCallBack;
		EventReceiver.RegisterEvent(triggerEvent);
	}

    private void OnAudioLoaded(string path, object asset, object param)
    {
        SoundManager.Instance.Play((AudioClip)asset, SoundManager.VolumeSource.Sounds, false);
    }

    /// <summary>
    /// Final absolute edges of a zoomed widget plus what OnZoomCompletion does afterwards: hide it
    /// or not, and which callback to run with which data.
    /// </summary>
    private struct ZoomData
    {
        public UIWidget widget;
        public bool hideWidget;
		public float left;
		public float right;
		public float top;
		public float bottom;
		public USMoveAndScaleWidget.CompletionCallback callback;
		public object callData;
	}
}
