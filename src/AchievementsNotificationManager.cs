/*
 * Keeps the client's list of achievements in step with the server, queues the ones the player
 * completes, and shows each as a sliding toast. Start clears all state, asks for the player's
 * missions and subscribes to quest-completion, refresh and per-frame notifications; Stop removes
 * those three listeners. Each player-missions response fills mAchievements and then fetches the
 * matching templates, and new templates get player missions created and started. When the last
 * start request returns, the player missions are fetched again. Completed achievements go into a
 * queue, and FrameUpdate shows them one at a time once the HUD allows, then closes each quest on
 * the server.
 */
using System;
using System.Collections.Generic;

internal class AchievementsNotificationManager : IJournalServices
{
    public static readonly AchievementsNotificationManager Instance = new AchievementsNotificationManager();

    /// <summary>
    /// Seconds the toast stays up, counted from DisplayAchievement, before CanDisplay slides it
    /// out.
    /// </summary>
    private const float cGUIDisplayDuration = 5f;
    /// <summary>
    /// Target Y of the slide-in: the tween moves the toast from y = -200 to y = 200 over
    /// cGUISlideTime seconds.
    /// </summary>
    private const float cGUIPosition = 200.0f;
    private const float cGUISlideTime = 1.25f;
    private const string cGUILayoutName = "UI/Layouts/Achievement_Layout.txt";
    private const string cGUIRootName = "root uiwidget Achievement_Layout";
    private const string cGUITitleName = "AchHeaderText";
    private const string cGUITextName = "MessageText";
    private const string cGUICashName = "RewardCash";
    private const string cGUIFrameName = "ToastPan";
    private const string cGUIIconName = "IconPlaceHolder";

    /// <summary>
    /// GetAwards always builds this many slots: index 0 holds the APoints award and index 1 the
    /// Money award.
    /// </summary>
    private const int cAwardsNumber = 2;
    /// <summary>
    /// Cap on waiting toasts: once the queue holds five, CompleteAchievement closes further
    /// completions on the server without a toast.
    /// </summary>
    private const int cMaxAchievementsToDisplay = 5;

    /// <summary>
    /// Set in OnLayoutLoaded and destroyed by HideToast or by the timeout in CanDisplay.
    /// </summary>
    private UIWidget toasterRoot;

    /// <summary>
    /// True from DisplayAchievement until the toast is hidden or expires; while true and not timed
    /// out, CanDisplay returns false and nothing new is shown.
    /// </summary>
    private bool mDisplayed = false;
    private float mDisplayStartTime;
    
    private IJournalServices.SelectedPlayerAchievements mGetSelectedPlayerAchievementsCallback;

    private List<String> mHierarchy = new List<String>() { { "Activity.Achievement" } };
    private Queue<Achievement> mAchievementsNotifications = new Queue<Achievement>();

    /// <summary>
    /// Keyed by the template quest oid (achievementQuest.oid), not by the player quest oid that
    /// Complete searches for.
    /// </summary>
    private Dictionary<GSFOID, Achievement> mAchievements = new Dictionary<GSFOID, Achievement>();
    public Dictionary<GSFOID, Achievement> achievements { get { return mAchievements; } }

    private JournalAchievementsDO mAchievementsDO = new JournalAchievementsDO();
    public JournalAchievementsDO achievementsDO { get { return mAchievementsDO; } }

    /// <summary>
    /// Read later by OnLayoutLoaded and OnMouseClick, because the layout arrives asynchronously
    /// after DisplayAchievement returns.
    /// </summary>
    private Achievement mDisplayedAchievement;
    /// <summary>
    /// Pending create/start requests: each request adds one and each start response or
    /// AchievementErrorHandler call removes one; reaching zero re-fetches the player missions.
    /// </summary>
    private int mStartCounter;
    /// <summary>
    /// Gives each completion a rising completionIndex in the order completions are seen; Start
    /// resets it to zero.
    /// </summary>
    private int mCompletionCounter;

    /// <summary>
    /// The template list arrives in GetCmsAchievementsResponseHandler; this runs at the end of
    /// every player-missions response.
    /// </summary>
    public void CheckForNewAchievements()
    {
        QuestManager.Instance.GetQuestsByHierarchy(mHierarchy, false, GetCmsAchievementsResponseHandler, null);
    }

    /// <summary>
    /// Counters and collections are cleared before the first request, so entries from an earlier
    /// Start are not mixed with the new response.
    /// </summary>
    public void Start()
    {
        mStartCounter = 0;
        mCompletionCounter = 0;
        mAchievements.Clear();
        mAchievementsNotifications.Clear();

        GetPlayerAchievements();

        NotificationService<Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(), Notify);
        NotificationService<bool>.AddListener("UpdateAchievements", UpdateAchievements);
        NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
    }

    public void Stop()
    {
        NotificationService<Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(), Notify);
        NotificationService<bool>.RemoveListener("UpdateAchievements", UpdateAchievements);
        NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
    }

    /// <summary>
    /// The QuestCompleted notification carries the player quest oid in objectId, which Complete
    /// matches against achievementPlayerQuest.oid.
    /// </summary>
    void Notify(Notification pNotification)
    {
        Complete(pNotification.objectId);
    }

    /// <summary>
    /// The bool argument is ignored; any "UpdateAchievements" notification just re-fetches the
    /// player missions.
    /// </summary>
    void UpdateAchievements(bool param)
    {
        GetPlayerAchievements();
    }

    /// <summary>
    /// The layout load is asynchronous and OnLayoutLoaded builds the widgets, but the timer starts
    /// here. The five seconds therefore count from this call, not from when the toast appears.
    /// achievementPlayerQuest must be set, because its oid is read below.
    /// </summary>
    void DisplayAchievement(Achievement achievement)
    {
        mDisplayedAchievement = achievement;

        DownloadManager.LoadAsset(cGUILayoutName, OnLayoutLoaded, typeof(TreeNode));

        Notification notification = new Notification(new GSFOID(achievement.achievementPlayerQuest.oid));
        notification.fromPlayerName = GetNameUtil.GetWorldName(ClientManager.Instance.player);
        notification.notificationType = NotificationTypes.AchievementNotification;
        notification.objectId = achievement.achievementQuest.oid;
        notification.notificationText = achievement.titleText;

        NotificationQueue.Instance.AddNotification("AddNotification", notification, NotificationQueue.blockedFriendsRequests);

        mDisplayStartTime = UnityEngine.Time.time;
        mDisplayed = true;
    }

    /// <summary>
    /// Builds the toast from the loaded layout. A missing layout or root widget leaves mDisplayed
    /// true until CanDisplay expires it once the time runs out.
    /// </summary>
    void OnLayoutLoaded(string path, object treenode, object param)
    {
        if (treenode == null)
        {
            return;
        }

        // The layout tree is loaded into UIManager's root, and the toast root is then found there
        // by its widget name.
        UIManager.Instance.SerializeFrom(treenode as TreeNode);
        toasterRoot = UIManager.Instance.root.FindWidget(cGUIRootName);

        if (toasterRoot == null)
        {
            return;
        }

        var widgetPic = toasterRoot.FindWidget(cGUIFrameName) as UISubPicture;

        if (widgetPic != null)
        {
            // Clicking the toast frame opens the journal on this achievement and removes the toast
            // at once.
            widgetPic.AddScript<USEventListener>().onMouseClick = OnMouseClick;
        }
        

        var widgetTitle = toasterRoot.FindWidget(cGUITitleName) as UITextArea;
        if (widgetTitle != null)
        {
            // For example, category "Combat" gives the header "Combat Achievement".
            widgetTitle.text = mDisplayedAchievement.categoryName + " Achievement";
        }
        
        
        var widgetText = toasterRoot.FindWidget(cGUITextName) as UITextArea;
        if (widgetText != null)
        {
            widgetText.text = mDisplayedAchievement.titleText;
        }

        var widgetCash = toasterRoot.FindWidget(cGUICashName) as UITextArea;
        if (widgetCash != null)
        {
            // Slot 0 is the APoints award, so this widget shows achievement points. The list is
            // empty only when the template had no rule property, and then "0" is shown.
            widgetCash.text = mDisplayedAchievement.awards.Count > 0 ? mDisplayedAchievement.awards[0].amount.ToString() : "0";
        }

        var widgetPicture = toasterRoot.FindWidget(cGUIIconName) as UIPicture;
        // imagePic exists only after the achievement's JSON callback ran; templates without a JSON
        // asset keep no icon.
        if (widgetPicture != null && mDisplayedAchievement.imagePic != null)
        {
            widgetPicture.texture = mDisplayedAchievement.imagePic.texture;
        }

        toasterRoot.visible = true;

        // CanDisplay later reuses this same USTween to slide the toast back down, so it must stay
        // attached while the toast is up.
        USTween tween = toasterRoot.AddScript<USTween>();
        tween.tweenEdge.Set(15);
        tween.Start(new UnityEngine.Vector2(0, -200), new UnityEngine.Vector2(0, cGUIPosition), cGUISlideTime, TweenInterpolation.BackEaseOut, 0);
        
        SoundManager.Instance.Play("SFX_achievement_notification");

        UIManager.Instance.InsertFrontFrameAt((UIFrame)toasterRoot, 0);
    }

    /// <summary>
    /// If the journal's achievements tab object exists, the achievement is selected on it directly;
    /// otherwise the oid is stored in JournalManager.achievementCategory instead.
    /// </summary>
    public void ShowJornal(GSFOID achievementOID)
    {
        JournalManager.Instance.Toggle(true, Journal.Tabs.Achievements);

        var achievementTab = JournalManager.Instance.GetTab(Journal.Tabs.Achievements) as JournalAchievementsTab;
        if (achievementTab != null)
        {
            achievementTab.SelectAchievement(achievementOID);
        }
        else
        {
            JournalManager.Instance.achievementCategory = achievementOID;
        }
    }

    void OnMouseClick(UIWidget wid, UnityEngine.KeyCode key, UnityEngine.Vector2 pos)
    {
        ShowJornal(mDisplayedAchievement.achievementQuest.oid);
        HideToast();
    }

    /// <summary>
    /// Removes the toast immediately, without the slide-out. The start time is moved back by the
    /// full duration, so the elapsed-time check counts this toast as already expired.
    /// </summary>
    void HideToast()
    {
        mDisplayStartTime -= cGUIDisplayDuration;

        toasterRoot.RemoveScript<USTween>();
        toasterRoot.DestroySelf();
        mDisplayed = false;
    }

    void OnSlidingComplete()
    {
        toasterRoot.DestroySelf();
        mDisplayed = false;
    }

    /// <summary>
    /// Does two jobs: it expires the current toast, and it decides whether the next queued one may
    /// start. Example: a toast shown at t = 10 s is still up at t = 14 (false); at t = 15.1, 10 + 5
    /// &lt; 15.1, so it slides out and the gate is checked in the same frame.
    /// </summary>
    bool CanDisplay()
    {
        if (mDisplayed)
        {
            if (mDisplayStartTime + cGUIDisplayDuration < UnityEngine.Time.time)
            {
                var tween = toasterRoot != null ? toasterRoot.GetScript<USTween>() : null;
                if (tween != null)
                {
                    // The root is copied into a local so the slide-out callback destroys this
                    // toast even if toasterRoot is replaced by the next one meanwhile.
                    var slidingRoot = toasterRoot;
                    tween.Start(new UnityEngine.Vector2(0, cGUIPosition), new UnityEngine.Vector2(0, -200), cGUISlideTime, TweenInterpolation.BackEaseIn, 0, () => { slidingRoot.DestroySelf(); });
                }
                else if (toasterRoot != null)
                {
                    toasterRoot.DestroySelf();
                }

                SoundManager.Instance.Play("SFX_puzzle_game_rotate");

                mDisplayed = false;
            }
            else
            {
                return false;
            }
        }

        // The checks short-circuit, so Peek runs only on a non-empty queue. The head waits until
        // its JSON has loaded (GotJson) and no loading screen, mission completion, multiplayer
        // session or store overlay is active.
        return mAchievementsNotifications.Count > 0 &&
                CanShowOverHUD() &&
                !AWLoadingScreen.isActive &&
                mAchievementsNotifications.Peek().GotJson &&
                !MissionController.Instance.AlreadyCompletingMission &&
                !QuestManager.Instance.isMultiplayerRunning &&
                !SteamStoreManager.Instance.isActive;

    }

    /// <summary>
    /// The mSavedAchievement check allows only one dequeued achievement at a time to wait for the
    /// NotificationQueue dispatch. The toast is actually shown in StartAchievement when the
    /// "StartAchievement" request is dispatched. If the HUD leaves the allowed menus while a toast
    /// is up, it is hidden at once.
    /// </summary>
    private void FrameUpdate(float dt)
    {
        if (CanDisplay() && mSavedAchievement == null)
        {
            mSavedAchievement = mAchievementsNotifications.Dequeue();

            NotificationService<Notification>.AddListener("StartAchievement", StartAchievement);
            Notification notification = new Notification(new GSFOID(ClientManager.Instance.player.oid));
            NotificationQueue.Instance.AddNotification("StartAchievement", notification, NotificationQueue.blockedOtherRequests);
        }
        else if (!CanShowOverHUD() && mDisplayed && toasterRoot != null)
        {
            HideToast();
        }
    }

    /// <summary>
    /// Unsubscribes first so the listener fires once per request. It closes the quest on the
    /// server, shows the toast, re-fetches missions, and finally clears mSavedAchievement so
    /// FrameUpdate can take the next one.
    /// </summary>
    private void StartAchievement(Notification n)
    {
        NotificationService<Notification>.RemoveListener("StartAchievement", StartAchievement);
        CloseAchievement(mSavedAchievement);
        DisplayAchievement(mSavedAchievement);
        GetPlayerAchievements();
        mSavedAchievement = null;
    }

    private bool CanShowOverHUD()
    {
        return HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MainDefaultHUD) ||
               HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.FishingReward);
    }

    /// <summary>
    /// Each unlocked template not yet in mAchievements becomes a new Achievement flagged isNew, and
    /// CreateNewAchievements then creates player missions for those. An empty or null list returns
    /// before that step.
    /// </summary>
    void GetCmsAchievementsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        var body = (GSFGetCmsMissionsSvc.GSFResponse)response.Body;
        if (body.missions == null || body.missions.Count == 0)
        {
            Debugger.LogComment("No new achievments");
            return;
        }

        foreach (var quest in body.missions)
        {
            if (quest.locked)
            {
                // Locked templates are skipped; later unlocked templates in the same response
                // are still added.
                continue;
            }

            if (!mAchievements.ContainsKey(quest.oid))
            {
                var achievement = new Achievement();
                achievement.achievementQuest = quest;
                achievement.isNew = true;
                AddAchievementInfo(achievement);
            }
        }

        CreateNewAchievements();
    }

    /// <summary>
    /// parent is the UIPicture passed as the callback context in OnAchievementJsonLoaded.
    /// </summary>
    void OnAchievementTextureLoaded(object parent, UnityEngine.Texture2D texture2d, string path)
    {
        (parent as UIPicture).texture = texture2d;
    }

    /// <summary>
    /// A created player mission is started at once; its start response or error then counts down
    /// mStartCounter.
    /// </summary>
    void CreateAchievementResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        var body = (GSFCreatePlayerMissionSvc.GSFResponse)response.Body;
        GSFOID playerQuestId = body.playerMissionID;
        if (playerQuestId != null)
        {
            QuestManager.Instance.StartQuest(playerQuestId, null, null, null, StartQuestResponseHandler, AchievementErrorHandler);
        }
        else
        {
            UnityEngine.Debug.LogError("playerQuestId is null");
        }
    }

    /// <summary>
    /// isNew is cleared before the request, so a later template response does not create a second
    /// mission for the same achievement.
    /// </summary>
    void CreateNewAchievements()
    {
        foreach (Achievement achievement in mAchievements.Values)
        {
            if (!achievement.isNew)
            {
                continue;
            }
            achievement.isNew = false;
            mStartCounter++;

            CreateAchievement(achievement);
        }
    }

    void CreateAchievement(Achievement achivement)
    {
        QuestManager.Instance.CreatePlayerMission(achivement.achievementQuest.oid, CreateAchievementResponseHandler, AchievementErrorHandler);
    }

    /// <summary>
    /// Example: three new templates raise the counter to 3. When the third start response brings it
    /// to 0, the missions are re-fetched so the started ones are attached as
    /// achievementPlayerQuest.
    /// </summary>
    void StartQuestResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        mStartCounter--;

        if (mStartCounter == 0)
        {
            GetPlayerAchievements();
        }
    }

    /// <summary>
    /// param is the Achievement passed as context in AddAchievementInfo. Keys are lowercased before
    /// matching, so "Mission_Title" matches too, and unknown keys are ignored. The icon load and
    /// GotJson are set even when the content is null, so the queue head is never held back forever.
    /// </summary>
    void OnAchievementJsonLoaded(string path, object pJsonFileContent, object param)
    {
        Achievement achievement = param as Achievement;
        if (pJsonFileContent != null)
        {
            TreeNode json = pJsonFileContent as TreeNode;
            foreach (TreeNode node in json.children)
            {
                var key = node.tag;

                key = key.ToLower();
                switch (key)
                {
                    case "mission_title":
                        {
                            achievement.titleText = node.value.ToString();
                            break;
                        }
                    case "mission_description":
                        {
                            achievement.bodyText = node.value.ToString();
                            break;
                        }
                    case "hint_text":
                        {
                            achievement.hintText = node.value.ToString();
                            break;
                        }
                    case "hint_image":
                        {
                            achievement.hintImageUrl = node.value.ToString();
                            break;
                        }

                    case "award_text":
                        {
                            // Turns the two-character sequence backslash-n in the text into a real
                            // line break.
                            achievement.awardText = node.value.ToString().Replace("\\n","\n");
                            break;
                        }

                    case "script_onclose":
                        {
                            achievement.scriptOnClose = node.value.ToString();
                            break;
                        }
                    case "tutorial_arrow":
                        {
                            achievement.showTutorialArrow = node.AsBool();
                            break;
                        }
                    case "steam_name":
                        achievement.steamAchievementName = node.AsString();
                        // Pushes the current quest state right away; with afterCompletion false,
                        // only the Steam branch of NotifyExternalSites can run.
                        NotifyExternalSites(achievement, false);
                        break;

                }

            }
        }

        achievement.imagePic = new UIPicture();
        achievement.imagePic.LoadTexture(achievement.image, OnAchievementTextureLoaded, achievement.imagePic, true);

        achievement.GotJson = true;
    }

    /// <summary>
    /// Pages hold 4 entries. Example: 10 selected and page 2 give start 8 and count 2, so
    /// GetRange(8, 2). The page must satisfy pPage * 4 &lt;= Count, because a negative count makes
    /// List.GetRange throw.
    /// </summary>
    public List<Achievement> GetSelectedAchievements(int pPage)
    {
        int achievementsPerCategory = 4;
        int startIndex = pPage * achievementsPerCategory;

        return mAchievementsDO.SelectedAchievements.GetRange(startIndex, (mAchievementsDO.SelectedAchievements.Count - startIndex >= achievementsPerCategory) ? achievementsPerCategory : mAchievementsDO.SelectedAchievements.Count - startIndex);
     }

    internal void GetPlayerAchievements()
    {
        // The response is handled by GetPlayerAchievementsResponseHandler, which always ends by
        // fetching templates.
        UserServiceCall(GSFService.GSFServiceType.GSFGETPLAYERMISSIONS, new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 0, mHierarchy), GetPlayerAchievementsResponseHandler, ErrorHandler);
    }

    /// <summary>
    /// Fills mAchievementsDO with the category's achievements first, then hands it to the callback
    /// registered through SetSelectedCallback.
    /// </summary>
    public void SelectAchievementsCategory(string achievementCategory)
    {
        mAchievementsDO.GetAchievementCategory(achievementCategory);

        if (mGetSelectedPlayerAchievementsCallback != null)
        {
            mGetSelectedPlayerAchievementsCallback(mAchievementsDO);
        }
    }

    public void SelectAchievementsSubcategory(string achievementCategory, string achievementSubcategory)
    {
        mAchievementsDO.GetAchievementSubcategory(achievementCategory, achievementSubcategory);

        if (mGetSelectedPlayerAchievementsCallback != null)
        {
            mGetSelectedPlayerAchievementsCallback(mAchievementsDO);
        }
    }

    public void SetSelectedCallback(IJournalServices.SelectedPlayerAchievements callback)
    {
        mGetSelectedPlayerAchievementsCallback = callback;
    }

    /// <summary>
    /// Only the APoints slot counts, and achievements with no awards are skipped. Example: one
    /// completed achievement worth 10 and one open worth 20 give current 10 and total 30.
    /// </summary>
    public void GetCompletedAchievementsScore(out int currentScore, out int totalScore)
    {
        currentScore = 0;
        totalScore = 0;

        foreach (Achievement achievement in mAchievements.Values)
        {
            if (achievement.awards.Count > 0)
            {
                if (achievement.completed)
                {
                    currentScore += achievement.awards[0].amount;
                }
                totalScore += achievement.awards[0].amount;
            }
        }
    }

    /// <summary>
    /// The achievement taken from the queue that is waiting for its "StartAchievement" dispatch;
    /// while it is non-null, FrameUpdate dequeues nothing.
    /// </summary>
    private Achievement mSavedAchievement;

    void GetCompletedAchievementsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        var body = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
        foreach (var playerQuest in body.playerMissions)
        {
            if (mAchievements.ContainsKey(playerQuest.quest.oid))
            {
                if (mAchievements[playerQuest.quest.oid].achievementPlayerQuest == null && playerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString())
                {
                    mAchievements[playerQuest.quest.oid].achievementPlayerQuest = playerQuest;
                }
            }
        }
    }

    /// <summary>
    /// For a known template without a player quest, a STARTED or COMPLETED mission is attached, and
    /// a COMPLETED one is also queued through Complete. An unknown template gets a new Achievement
    /// built from the mission. CLOSED marks it completed, COMPLETED queues it, and AVAILABLE or
    /// ACCEPTED starts it.
    /// </summary>
    void GetPlayerAchievementsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        var body = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
        foreach (var playerQuest in body.playerMissions)
        {
            if (mAchievements.ContainsKey(playerQuest.quest.oid))
            {
                if (mAchievements[playerQuest.quest.oid].achievementPlayerQuest == null)
                {
                    if (playerQuest.questStateName == GSFQuestState.GSFValue.STARTED.ToString() ||
                        playerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString())
                    { 
                        mAchievements[playerQuest.quest.oid].achievementPlayerQuest = playerQuest;
                        if (playerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString())
                        {
                            // Complete searches by player quest oid, which was attached just
                            // above, so this achievement is found.
                            Complete(playerQuest.oid);
                        }
                    }
                }
                else if (mAchievements[playerQuest.quest.oid].achievementPlayerQuest.oid != playerQuest.oid)
                {
                    Debugger.LogError("Something is wrong on initializing achievement (template id):" + playerQuest.quest);
                }
            }
            else
            {
                GSFQuest q = playerQuest.quest;
                Achievement achievement = new Achievement();
                achievement.achievementQuest = q;
                achievement.achievementPlayerQuest = playerQuest;
                AddAchievementInfo(achievement);
                if (playerQuest.questStateName == GSFQuestState.GSFValue.CLOSED.ToString())
                {
                    // Offset in ticks between the server and local clocks at login. Example:
                    // server 10:05 and local 10:00 give +5 minutes, which is added to the local
                    // Now.
                    var loginSeverTime = ClientManager.Instance.loginServerTime.Ticks - ClientManager.Instance.loginLocalTime.Ticks;
                    achievement.mDateEarned = (playerQuest.completedDate != null && playerQuest.completedDate.HasValue) ? playerQuest.completedDate.Value : DateTime.Now.Add(new TimeSpan(loginSeverTime));
                    // Already-closed achievements also take a completion index, in the order the
                    // response lists them.
                    achievement.completionIndex = ++mCompletionCounter;
                    achievement.completed = true;
                }
                else if (playerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString())
                {
                    Complete(playerQuest.oid);
                } 
                else if (playerQuest.questStateName == GSFQuestState.GSFValue.AVAILABLE.ToString() ||
                         playerQuest.questStateName == GSFQuestState.GSFValue.ACCEPTED.ToString())
                {
                    // Counted so that the last start response or error triggers the re-fetch.
                    mStartCounter++;
                    QuestManager.Instance.StartQuest(playerQuest.oid, null, null, null, StartQuestResponseHandler, AchievementErrorHandler);
                }
            }
        }

        //getting new achievements from CMS
        CheckForNewAchievements();
    }

    /// <summary>
    /// The first "Treenode" asset is used as the text JSON and the first "Images" asset as the
    /// icon. Without a JSON asset GotJson is set at once, so the toast gate is not blocked. An
    /// existing entry for the same template oid is replaced. Category and subcategory come from
    /// rule components 2 and 3, and at least four are needed.
    /// </summary>
    void AddAchievementInfo(Achievement achievement)
    {
        GSFAsset jsonAsset = null;
        if (achievement.achievementQuest.assetMap.ContainsKey("Treenode"))
        {
            var assetsList = achievement.achievementQuest.assetMap["Treenode"];
            jsonAsset = assetsList[0];
        }

        if (achievement.achievementQuest.assetMap.ContainsKey("Images"))
        {
            var assetsList = achievement.achievementQuest.assetMap["Images"];
            achievement.image = assetsList[0];
        }

        if (jsonAsset == null)
        {
            UnityEngine.Debug.LogError("Could not find json file for achievement");
            achievement.GotJson = true;
        }
        else
        {
            // Loads asynchronously; OnAchievementJsonLoaded later writes into this same
            // Achievement object, which is stored in the dictionary below.
            DownloadManager.LoadAsset(jsonAsset, OnAchievementJsonLoaded, typeof(TreeNode), achievement, true, false);
        }

        if (!mAchievements.ContainsKey(achievement.achievementQuest.oid))
        {
            mAchievements.Add(achievement.achievementQuest.oid, achievement);
        }
        else
        {
            mAchievements[achievement.achievementQuest.oid] = achievement;
        }

        if (achievement.achievementQuest.ruleProperty != null)
        {
            achievement.awards = GetAwards(achievement.achievementQuest.ruleProperty);

            if (achievement.achievementQuest.ruleProperty.components.Count >= 4)
            {
                achievement.categoryName = achievement.achievementQuest.ruleProperty.components[2];
                mAchievementsDO.AddCategory(achievement.categoryName);

                achievement.subcategoryName = achievement.achievementQuest.ruleProperty.components[3];
                mAchievementsDO.AddSubcategory(achievement.categoryName, achievement.subcategoryName);
            }
            else
            {
                UnityEngine.Debug.LogError("Missing category and/or subcategory info in achievement rule");
            }
            achievement.GotRuleInfo = true;
        }
        else
        {
            UnityEngine.Debug.LogError("Missing achievement rule property");
        }
    }

    /// <summary>
    /// Always returns two slots, walking Maps, then AwardSets, then Awards. Example: Money 50 and
    /// APoints 10 give [10, 50]. A later match for the same kind overwrites an earlier one. A null
    /// group ends the whole walk early, returning what was filled so far. Int32.Parse throws when
    /// Count is not an integer.
    /// </summary>
    List<Achievement.AchievementAward> GetAwards(GSFRuleProperty rules)
    {
        var awards = new List<Achievement.AchievementAward>();
        for (int i = 0; i < cAwardsNumber; i++)
        {
            awards.Add(new Achievement.AchievementAward());
        }
        var mapsList = rules.childrenGroup["Maps"];
        if (mapsList == null)
        {
            return awards;
        }
        foreach (GSFRuleProperty map in mapsList)
        {
            var awardSetsList = map.childrenGroup["AwardSets"];
            if (awardSetsList == null)
            {
                return awards;
            }
            foreach (GSFRuleProperty awardSet in awardSetsList)
            {
                var awardsList = awardSet.childrenGroup["Awards"];
                if (awardsList == null)
                {
                    return awards;
                }
                foreach (GSFRuleProperty award in awardsList)
                {
                    Achievement.AchievementAward achievementAward = new Achievement.AchievementAward();
                    string awardProperty = award.properties["GameEventableTemplates"];
                    if (!String.IsNullOrEmpty(awardProperty))
                    {
                        // Substring matches are tried in this order, so a template name containing
                        // both "Money" and "APoints" lands in the Money slot.
                        if (awardProperty.Contains("Money"))
                        {
                            achievementAward.amount = Int32.Parse(award.properties["Count"]);
                            awards[1] = achievementAward;
                        }
                        else if (awardProperty.Contains("APoints"))
                        {
                            achievementAward.amount = Int32.Parse(award.properties["Count"]);
                            awards[0] = achievementAward;
                        }
                        else if (awardProperty.Contains("XP") || awardProperty.Contains("Relationship"))
                        {
                            //If quest is about XP and Relationship then don't display them to the user
                        }
                    }
                    else
                    {
                        UnityEngine.Debug.LogError("AchievementsNotificationManager:GetAwards: Award property name is incorrect");
                    }
                }
            }
        }

        return awards;
    }

    /// <summary>
    /// Linear search for the first achievement whose player quest oid matches. Entries with no
    /// player quest are skipped, and a null id is logged but the search still runs.
    /// </summary>
    void Complete(GSFOID playerQuestId)
    {
        if (playerQuestId == null)
        {
            UnityEngine.Debug.LogError("Player Quest ID is null");
        }
        foreach (KeyValuePair<GSFOID, Achievement> entry in mAchievements)
        {
            Achievement achievement = entry.Value;
            if (achievement.achievementPlayerQuest == null)
            {
                continue;
            }

            if (playerQuestId == achievement.achievementPlayerQuest.oid)
            {
                CompleteAchievement(achievement);
                break;
            }
        }
    }

    /// <summary>
    /// Below the cap, the achievement is queued for a toast and closed later in StartAchievement;
    /// at the cap it is closed now with no toast. The date and index are set even when it is
    /// already queued.
    /// </summary>
    void CompleteAchievement(Achievement achievement)
    {
        if (achievement == null)
        {
            UnityEngine.Debug.LogError("Does not have achievement!");
            return;
        }
        achievement.completed = true;
        var loginSeverTime = ClientManager.Instance.loginServerTime.Ticks - ClientManager.Instance.loginLocalTime.Ticks;
        achievement.mDateEarned = DateTime.Now.Add(new TimeSpan(loginSeverTime));
        achievement.completionIndex = ++mCompletionCounter;

        if (mAchievementsNotifications.Count < cMaxAchievementsToDisplay)
        {
            if (!mAchievementsNotifications.Contains(achievement))
            {
                mAchievementsNotifications.Enqueue(achievement);
            }
        }
        else
        {
            CloseAchievement(achievement);
        }
    }



    /// <summary>
    /// The achievement is passed as view context so AchievementCompleteHandler receives it as
    /// viewContext[0]; achievementPlayerQuest must be set.
    /// </summary>
    public void CloseAchievement(Achievement achievement)
    {
        QuestManager.Instance.CompleteQuest(achievement.achievementPlayerQuest.oid, null, null, AchievementCompleteHandler, ErrorHandler, achievement);
    }

    /// <summary>
    /// After the server closes the quest, the external achievement state is pushed and player stats
    /// are re-read.
    /// </summary>
    void AchievementCompleteHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        NotifyExternalSites(viewContext[0] as Achievement, true);
        PlayerStatsUpdater.Instance.GetPlayerStats();
    }

    /// <summary>
    /// Counts down like StartQuestResponseHandler, so the re-fetch still happens when a create or
    /// start request fails.
    /// </summary>
    void AchievementErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        mStartCounter--;
        base.ErrorHandler(session, response, request);
        if (mStartCounter == 0)
        {
            GetPlayerAchievements();
        }
    }

    /// <summary>
    /// On the Facebook host, a named achievement is posted only after completion. On the Steam
    /// host, it is set when the player quest is CLOSED or COMPLETED and cleared in any other state.
    /// </summary>
    private void NotifyExternalSites(Achievement achievement, bool afterCompletion)
    {
        if (afterCompletion && !String.IsNullOrEmpty(achievement.steamAchievementName) && GameSettings.host == Host.facebook)
        {
            FacebookAPI.postToOpenGraph(achievement.steamAchievementName,true);
        }
        if (Steamworks.activeInstance != null 
            && !String.IsNullOrEmpty(achievement.steamAchievementName) 
            && achievement.achievementPlayerQuest != null
            && GameSettings.host == Host.steam)
        {
            if (achievement.achievementPlayerQuest.questStateName == GSFQuestState.GSFValue.CLOSED.ToString() ||
                achievement.achievementPlayerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString() )
            {
                Steamworks.activeInstance.SetAchievement(achievement.steamAchievementName);
            }
            else
            {
                Steamworks.activeInstance.ClearAchievement(achievement.steamAchievementName);
            }
        }
    }

    /// <summary>
    /// Pairs a template quest with the player's instance of it, together with text, icon and awards
    /// loaded from its assets.
    /// </summary>
    public class Achievement
    {
        public GSFPlayerQuest achievementPlayerQuest;
        public GSFQuest achievementQuest;
        public int queueIndex;
        public int displayIndex;
        public int completionIndex;
        public bool isNew;
        public bool completed;
        public bool GotRuleInfo;
        public bool GotJson;
        public bool cancelling;
        public string categoryName;
        public string subcategoryName;

        /// <summary>
        /// Defaults shown when the JSON asset is missing or lacks those keys.
        /// </summary>
        public string bodyText = "You did it again!";
        public string titleText = "Achievement completed";
        public string steamAchievementName = String.Empty;

        public System.DateTime mDateEarned;

        public string hintText = String.Empty;
        public string hintImageUrl = String.Empty;
        public string awardText = String.Empty;
        public string scriptOnClose = String.Empty;

        public int currentOrdinal = 1;

        public GSFAsset image;
        public UIPicture imagePic;

        public bool showTutorialArrow;

        /// <summary>
        /// Empty until GetAwards runs for a template with a rule property; after that it always has
        /// two entries.
        /// </summary>
        public List<AchievementAward> awards = new List<AchievementAward>();

        public class AchievementAward
        {
            public int amount;
            public string awardUrl = String.Empty;
        }
    }
}
