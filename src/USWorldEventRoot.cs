/*
 * Drives the timed world-event HUD. Init listens for zone transitions and HUD toggles and asks the
 * controller for quests in the event hierarchy. Each quest returned is preloaded, sets the counter
 * from the player's collected items, and registers for counter updates. When the details finish
 * loading, the Timer node supplies the duration, starts per hour and active zone. OnUpdate waits
 * until the player is in that zone and loading is done, then every tenth frame checks whether
 * server time falls inside an event window. A window spawns items and loads the HUD layout, whose
 * icon tweens in two legs; expiry or leaving the zone hides the HUD and clears the active quest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Script to control the visibility + interactions of the interface for World Events (Egg Hunt)
/// </summary>
public class USWorldEventRoot : UIScript
{
    public const string cHierarchy = "Activity.WorldEvent";
    private const string cLayoutPath = "UI/Layouts/MobQuest_EggHunt_Layout.txt";
    private const string cLayoutRoot = "root uiwidget MobQuest_EggHunt_Layout";
    private const string cWorldEventFrame = "root uiwidget WorldEvent_HUD_Layout";
    private const string cWorldEventIcon = "Bunny Time";

    /// <summary>
    /// A field initializer, so the quest manager's controller is fetched when the script object is
    /// constructed.
    /// </summary>
    private WorldEventController controller = (WorldEventController)QuestManager.Instance.GetController(QuestType.WorldEvent);
    private Timer mTimer;
    /// <summary>
    /// Stays zero until the quest details load; OnUpdate skips the timer check while it is zero,
    /// which also keeps 3600/mStartFrequency from dividing by zero.
    /// </summary>
    private int mDuration = 0;
    private int mStartFrequency = 0;
    private UITextArea mTimeWidget = null;
    private UIWidget mWorldEventIcon = null;
    private UIWidget mWorldEventFrame = null;
    private string mGroupMembersName = null;
    /// <summary>
    /// Default counter widget name, replaced by the quest's Event Counter node if present.
    /// </summary>
    private string mEventCounter = "EventCounter";
    /// <summary>
    /// Set when the HUD layout loads and consumed by the next OnUpdate, which starts the tweens
    /// once.
    /// </summary>
    private bool mTransitioningToVisible = false;
    /// <summary>
    /// Stays false until a zone transition reports the active zone.
    /// </summary>
    private bool mDestinationZoneIsValid;
    private string mActiveZoneName = string.Empty;

    public UITextArea eventCounter
    {
        get
        {
            // Looked up by name on every access, so a name read later from the quest data takes
            // effect.
            return (UITextArea)owner.FindWidget(mEventCounter);
        }
    }

    public override void OnInit()
    {
        NotificationService<GSFOID>.AddListener("BeginZoneTransition", OnZoneTransition);
        NotificationService<bool>.AddListener("ToggleMobQuestHUD", ShowEventHUD);

        // PopulateView receives each quest the controller returns for the hierarchy.
        controller.GetQuestsByHierarchy(new List<string>() {cHierarchy}, false, PopulateView);
    }

    public override void OnDestroy()
    {
        NotificationService<bool>.RemoveListener("ToggleMobQuestHUD", ShowEventHUD);
        NotificationService<GSFOID>.RemoveListener("BeginZoneTransition", OnZoneTransition);

        controller.UnRegisterForContributions(new BaseQuestController.ContributionHandler(OnCounterChanged));
    }

    private void PopulateView(QuestBase quest)
    {        
        PreloadQuestInfo(quest);
        UpdateUIStateZero(quest);
        // Registered after the initial total is shown, so later updates overwrite it.
        controller.RegisterForContributions(new BaseQuestController.ContributionHandler(OnCounterChanged));
    }

    private void OnCounterChanged(GSFOID itemId, int quantity)
    {
        // Shows the quantity passed by the controller as-is, replacing the sum set by
        // UpdateUIStateZero.
        eventCounter.text = quantity.ToString();
    }

    private void UpdateUIStateZero(QuestBase quest)
    {
        int total = 0;
        // Sums every collected-item entry of the local player.
        foreach (QuestParticipant.QuestItemCollectInfo info in quest.participants[ClientManager.Instance.player.oid].collectedItems)
        {
            total += info.quantity;
        }
        eventCounter.text = total.ToString();
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        //Delay until fully loaded
        if(string.IsNullOrEmpty(ZoneManager.Instance.currentZoneName) ||
            ZoneManager.Instance.currentZoneName != mActiveZoneName ||
            ZoneManager.Instance.currentBuildingId != ZoneManager.Instance.CurrentID ||
            AWLoadingScreen.isActive)
        {
            // mActiveZoneName is empty until the details load, so this also returns until the
            // Timer settings are known.
            return;
        }

        // Runs the window check only on frames whose count is a multiple of 10.
        if(mStartFrequency != 0 && mDuration != 0 && (Time.frameCount % 10 == 0) && mDestinationZoneIsValid)
        {
            // Server time is local time plus the configured offset.
            UpdateTimer(DateTime.Now + GameSettings.serverOffset);
        }

        // Activate the smooth icon tweeners.
        if(mTransitioningToVisible)
        {
            ActivateTweeners();
        }
    }

    private void UpdateTimer(DateTime currentServerTime)
    {
        if(mTimer != null)
        {
            if(mTimer.Elapsed)
            {
                mTimer = null;
                // The timer is dropped before hiding the HUD, so the next check can open the
                // following window.
                OnTimerOFF();
            }
            else
            {
                OnTimerTick(mTimer.ToString());
            }
        }
        else
        {
            // Only minutes and seconds are used, taken modulo the period. Example: 4 starts per
            // hour gives a 900 s period; 12:20:30 gives 1230 % 900 = 330.
            int offset = (currentServerTime.Minute * 60 + currentServerTime.Second) % (3600 / mStartFrequency);

            // With a 10-minute duration, 330 < 600, so a timer of (600-330)*1000 = 270000 starts;
            // outside the window nothing happens and the check repeats.
            if(offset < mDuration * 60)
            {
                mTimer = new Timer((mDuration * 60 - offset) * 1000);
                OnTimerOn();
            }
        }
    }

    private void OnTimerOn()
    {
        // Items are spawned before the layout loads; the HUD widgets are set only in the load
        // callback.
        controller.SpawnQuestItems(controller.GetActiveQuest());
        UIManager.Instance.LoadLayout(cLayoutPath, cLayoutRoot, OnWorldEventONControlLoaded);
    }

    private void OnTimerOFF()
    {
        // These widgets stay null until OnWorldEventONControlLoaded has found them.
        if(mTimeWidget != null)
            mTimeWidget.visible = false;
        if(mWorldEventFrame != null)
            mWorldEventFrame.visible = false;
        if(mWorldEventIcon != null)
            mWorldEventIcon.visible = false;

        // Destroy the current World Event.
        controller.ClearActiveQuest();

        SoundManager.Instance.Play("SFX_reward_SP_slide_out", SoundManager.VolumeSource.Sounds);
    }

    private void OnTimerTick(string formattedTime)
    {
        if(mTimeWidget != null)
        {
            // mTimeWidget is null until the layout callback runs, so ticks before that change
            // nothing.
            mTimeWidget.text = mTimer.ToString();
        }
    }

    private void HandleServerError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        return;
    }

    private void PreloadQuestInfo(QuestBase quest)
    {
        // The quest is passed as the callback parameter so OnQuestDetailsLoaded can cast it back.
        LoadQueue loadQueue = new LoadQueue(quest.playerQuestId + "WorldEventPreLoader");
        loadQueue.mCallback = OnQuestDetailsLoaded;
        loadQueue.mCallbackParam = quest;
        loadQueue.AddLoadCommand(new LoadQuestDetails(quest));
        loadQueue.AddLoadCommand(new LoadMobQuestAssets(quest as WorldEvent));
        loadQueue.AddLoadCommand(new LoadSpawnItems(quest), true);
    }

    private void OnQuestDetailsLoaded(LoadQueue queue, bool wasCancelled, object param)
    {
        // After a cancel the timer settings stay zero, so OnUpdate never starts the timer.
        if(wasCancelled)
            return;

        QuestBase quest = (QuestBase)param;

        TreeNode counterNode = quest.jsonData.FindChild("Event Counter");
        if(counterNode != null)
        {
            mEventCounter =  counterNode.AsString();
        }
        TreeNode activateNode = quest.jsonData.FindChild("Timer");
        if(activateNode != null)
        {
            // Once a Timer node exists, all three children are read from it.
            mDuration = activateNode.GetChild("Duration_in_minutes").AsInt();
            mStartFrequency = activateNode.GetChild("Start_times_per_hour").AsInt();
            mActiveZoneName = activateNode.GetChild("Active_zone_name").AsString();
        }		
    }

    private void OnWorldEventONControlLoaded(UIWidget root)
    {
        if(root != null)
        {
            mWorldEventIcon = root.FindWidget(cWorldEventIcon);
            mWorldEventFrame = root.FindWidget(cWorldEventFrame);

            mTimeWidget = (UITextArea)mWorldEventFrame.FindWidget("WorldEventTimer");
            mTimeWidget.visible = true;

            // Both widgets must be found before the tween flag is set.
            if(mWorldEventFrame != null && mWorldEventIcon != null)
            {
                // Start the smooth icon tweeners.
                mWorldEventIcon.visible = true;
                mWorldEventFrame.visible = true;

                mTransitioningToVisible = true;
            }
            else if(mWorldEventFrame == null)
            {
                Debug.Log("Cannot find mWorldEventFrame");
            }
            else
            {
                Debug.Log("Cannot find the other one!");
            }
        }
    }

    // Start the animated Tweener icon.
    private void ActivateTweeners()
    {
        // Cleared first so the tweens start only once per load.
        mTransitioningToVisible = false;

        // First leg: the icon moves from the initial placeholder to the transit one over 2 with no
        // delay; its completion starts the second leg.
        StartTweeningBetween("InitialPlaceholder", "TransitPlaceholder", 2, 0, TweenInterpolation.Linear, OnFirstTweenCompleted);
        SoundManager.Instance.Play("SFX_egg_scramble", SoundManager.VolumeSource.Sounds);
    }

    /// <summary>
    /// When completing first one, start the second animation
    /// </summary>
    /// <param name="source"></param>
    private void OnFirstTweenCompleted(UIWidget source)
    {
        //commit seppuko
        source.GetScript<USRectangleTween>().DestroySelf();
        // Each leg adds its own USRectangleTween to the icon; removing the finished one first
        // leaves only one on the icon at a time.
        StartTweeningBetween("TransitPlaceholder", "FinalPlaceholder", 2, 0, TweenInterpolation.Linear, OnSecondTweenCompleted);
    }

    /// <summary>
    /// Cleanup mess after second animation too
    /// </summary>
    /// <param name="source"></param>
    private void OnSecondTweenCompleted(UIWidget source)
    {
        //commit seppuko
        source.GetScript<USRectangleTween>().DestroySelf();
    }

	private void StartTweeningBetween(string source, string destination, float duration, float delay, TweenInterpolation.TweenFunction interpolation, USRectangleTween.TweenCompleted callback)
    {
        // The placeholders are looked up in the frame layout, while the tweener is added to the
        // icon.
        UIWidget sourceWidget = mWorldEventFrame.FindWidget(source);
        UIWidget destWidget = mWorldEventFrame.FindWidget(destination);

        //Create a new component only when needed, so it can be removed without adding anything extra on the screen layout
        USRectangleTween tweener = mWorldEventIcon.AddScript<USRectangleTween>();

        tweener.Start(sourceWidget, destWidget, duration, interpolation, delay, callback);
    }

    private void OnZoneTransition(GSFOID zone)
    {
        string sourceZoneName = ZoneManager.Instance.GetZoneName(zone);

        // Any zone other than the active one stops a running timer and hides the HUD; the timer
        // check then stays off until a transition into the active zone.
        if(string.IsNullOrEmpty(sourceZoneName) || sourceZoneName != mActiveZoneName)
        {
            if(mTimer != null)
            {
                mTimer = null;
                OnTimerOFF();
            }
                
            mDestinationZoneIsValid = false;
        } 
        else 
        {
            mDestinationZoneIsValid = true;
        }
    }

    private void ShowEventHUD(bool show)
    {
        // The frame and icon only exist while a timer runs, once its layout has loaded
        // (OnWorldEventONControlLoaded).
        if(mTimer != null && mWorldEventFrame != null)
        {
            // Toggle the World Event's frame and icon.
            mWorldEventFrame.visible = show;
            mWorldEventIcon.visible = show;
        }
        
        // The owner's visibility follows the toggle even when no event is running.
        owner.visible = show;
    }
}
