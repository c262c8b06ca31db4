/*
 * Drives the single world event quest held in mEvent, from template lookup to a started player
 * quest. GetQuestsByHierarchy records the hierarchies and asks the parent for templates.
 * OnGetCmsMissions takes the first template, loads its awards and looks for a started player
 * quest. If one is found, it is reused and its collected items are loaded; otherwise a new player
 * quest is created and started. On the paths that carry it, the QuestHandler from parameters[0]
 * travels through the request contexts and is called with mEvent once the quest is ready. Item
 * collection, award-offered notices and mob detail UI requests are then routed to the same event.
 */
using System.Collections.Generic;
using UnityEngine;

public class WorldEventController : BaseQuestController
{
	/// <summary>
	/// The quest counts as completed once the player quest has any state id; this reads
	/// mEvent.playerQuest, so a player quest must be set.
	/// </summary>
	public bool questCompleted
	{
		get
		{
			return (mEvent.playerQuest.questStateId != null);
		}
	}
    
    /// <summary>
    /// questHierarchy reads only the first entry, and its setter appends rather than replaces, so
    /// setting it twice leaves the first value visible.
    /// </summary>
    private List<string> hierarchies = new List<string>();
    public string questHierarchy
    {
        get
        {
            return hierarchies.Count > 0 ? hierarchies[0] : null;
        }
        set
        {
            hierarchies.Add(value);
        }
    }

    private WorldEvent mEvent = new WorldEvent();
    private MobQuestUI mUIScript = new MobQuestUI();

    public WorldEventController(QuestManager parent) : base(parent)
    {
    }
    
    /// <summary>
    /// Start and CleanUp add and remove the ShowMobUIDetails subscription as a pair.
    /// </summary>
    public void Start()
    {
        NotificationService<USToggleMobDetails.UIQuestDetails>.AddListener("ShowMobUIDetails",ShowUIDetails);
    }
    
    public override void CleanUp()
    {
        NotificationService<USToggleMobDetails.UIQuestDetails>.RemoveListener("ShowMobUIDetails",ShowUIDetails);
    }
  
    public override QuestBase GetActiveQuest()
	{
		return mEvent;
	}

	/// <summary>
	/// Handlers receive award-offered notices for this event only; see OnAwardOfferedNotify.
	/// </summary>
	private event ProcessAwardHandler mProcessAwardsHandlers;

	public void RegisterForAwards (ProcessAwardHandler handler)
	{
		mProcessAwardsHandlers += handler;
	}

	public void UnRegisterForAwards (ProcessAwardHandler handler)
	{
		mProcessAwardsHandlers -= handler;
	}

	public override void ClearActiveQuest()
	{
        // Detaches objects from every spawn point, destroys the spawned root and resets spawned,
        // so a later SpawnQuestItems call spawns the items again.
        foreach (KeyValuePair<GSFOID, SpawnItemSet> spawnSet in mEvent.spawnPoints)
        {
            foreach (SpawnPoint sp in spawnSet.Value.Sps)
            {
                sp.attachedObjects.Clear();
            }
        }

        mEvent.spawnedObjects.Clear();
        Object.DestroyImmediate(mEvent.spawnedObjectRoot);
        mEvent.spawnedObjectRoot = null;
        mEvent.itemAssets.Clear();
        mEvent.spawned = false;

    }

    public override void SpawnQuestItems(QuestBase quest)
    {
        base.SpawnQuestItems(quest);

        // Spawning is queued on a LoadQueue named after the player quest id; a quest that is not a
        // WorldEvent reaches SpawnWorldEventItems as null.
        if (!quest.spawned)
        {
            LoadQueue loadQueue = new LoadQueue("WorldEventSpawning" + quest.playerQuestId);
            loadQueue.AddLoadCommand(new SpawnWorldEventItems(quest as WorldEvent), true);
        }
    }

    public void GetQuestsByHierarchy(List<string> hierarchies, bool returnLocked, QuestHandler callback)
	{
        // Stores the caller's list itself, so later questHierarchy sets add to that same list;
        // FindStartedQuest searches these hierarchies.
        this.hierarchies = hierarchies;
        parent.GetQuestsByHierarchy(QuestType.WorldEvent, hierarchies, returnLocked, callback);
	}

	public override void OnGetCmsMissions (List<GSFQuest> missions, object[] parameters)
	{
		// A null or empty result does nothing, and the callback in parameters[0] is not called.
		if (missions != null && missions.Count > 0)
		{
			mEvent.template = missions[0];
			
			// Participants are reset to just the local player, whose entry ExistingQuestHandler
			// and OnAddQuestItem index directly.
			mEvent.participants = new Dictionary<GSFOID, QuestParticipant>();
			mEvent.participants.Add(ClientManager.Instance.player.oid, new QuestParticipant());

            GetAwards();
            
            FindStartedQuest((QuestHandler)parameters[0]);
		}
	}
    
    private void GetAwards()
    {
        parent.GetRuleInfo(mEvent.template.oid, true, null, GetRuleInfoHandler, null);
    }
    
    private void GetRuleInfoHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleInfoSvc.GSFResponse res = (GSFGetRuleInfoSvc.GSFResponse)response.Body;
        // Three award tiers are read, one for each entry of USWorldEventRedeemDlg.cContributions,
        // using rule property names of the form AR Redeem {n} EasterEggs. The assets of all three
        // tiers are appended in order to cachedAssets.
        for (int i = 0; i < 3; ++i) 
        {
            GSFRuleProperty rp = RulePropertyParser.FindRulePropertyByPropertyName(res.property, "Name", string.Format("AR Redeem {0} EasterEggs", USWorldEventRedeemDlg.cContributions[i]));
            List<RulePropertyParser.RuledAsset> assets = RulePropertyParser.GetAwards(rp, mEvent.template.oid);
			mEvent.cachedAssets.AddRange(assets);
        }
        
        // Images and names arrive through callbacks keyed by position in cachedAssets, so the list
        // must not be reordered while they are pending.
        RulePropertyParser.PopulateRuledAssets(mEvent.cachedAssets,
                                               PopulateImages,
                                               PopulateText, 
                                               true);   
    }
    
    private void PopulateImages(int index, Texture2D image)
    {
        mEvent.cachedAssets[index].image = image;
    } 
    
    private void PopulateText(int index, TreeNode treeNode)
    {
        // A text node with no Name child leaves that asset's text unchanged.
        if (treeNode.GetChild("Name") != null)
        {
            mEvent.cachedAssets[index].text = treeNode.GetChild("Name").AsString();
        }
    }    
    
    private void InitErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.Log("World event not found " + mEvent.template.oid);
    }

	public void FindStartedQuest(QuestHandler callback)
	{
		// Server won't sort playerQuestObjects, so we need to find our own playerQuestObject here
        parent.GetPlayerMissions(hierarchies,
		                                              200, 
		                                              0,
		                                              GSFGetPlayerQuestAction.STARTED,
		                                              ExistingQuestHandler,
		                                              ExistingQuestErrorHandler,
                                                      callback);
	}

    private void ExistingQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
        QuestHandler handler = (QuestHandler)viewContext[0];

        GSFGetPlayerMissionsSvc.GSFResponse res = (GSFGetPlayerMissionsSvc.GSFResponse)response.Body;
		// Only the first started mission is used; when there is none, a new player mission is
		// created from the template.
		if (res.playerMissions != null && res.playerMissions.Count > 0)
		{
			GSFPlayerQuest playerQuest = res.playerMissions[0];
			
			mEvent.template = playerQuest.quest;
			mEvent.playerQuest = playerQuest;
			parent.AddToQuestList(mEvent.playerQuestId, mEvent, true);

            // Collected items restart empty and are rebuilt from the server's quest items before
            // the handler is called.
            mEvent.participants[ClientManager.Instance.player.oid].collectedItems = new List<QuestParticipant.QuestItemCollectInfo>();
			parent.GetQuestItems(mEvent.playerQuestId, QuestItemsHandler, QuestItemsErrorHandler, handler);
		}
		else
		{
            parent.CreatePlayerMission(mEvent.template.oid, CreatePlayerMissionHandler, CreatePlayerMissionErrorHandler, handler);
		}
	}

	private void ExistingQuestErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
        // No callback travels with this request, so CreatePlayerMissionHandler reads a null
        // handler.
        parent.CreatePlayerMission(mEvent.template.oid, CreatePlayerMissionHandler, CreatePlayerMissionErrorHandler);
	}
	
	private void CreatePlayerMissionHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
        GSFCreatePlayerMissionSvc.GSFRequest req = (GSFCreatePlayerMissionSvc.GSFRequest)request.Body;
        GSFCreatePlayerMissionSvc.GSFResponse res = (GSFCreatePlayerMissionSvc.GSFResponse)response.Body;
        QuestHandler handler = (viewContext != null && viewContext.Length > 0) ? (QuestHandler)viewContext[0] : null;
        
        // A response for any other mission id is ignored.
        if (req.missionID == mEvent.template.oid)
		{
			mEvent.playerQuestId = res.playerMissionID;
			// We need to do this as the new player event doesn't retain its template
			mEvent.playerQuest.quest = mEvent.template;
			
			parent.AddToQuestList(mEvent.playerQuestId, mEvent, true);
            parent.StartQuest(mEvent.playerQuestId, null, null, null, null, StartCreatedMissionErrorHandler, handler);
		}
	}
	
	private void CreatePlayerMissionErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
        GSFCreatePlayerMissionSvc.GSFRequest req = (GSFCreatePlayerMissionSvc.GSFRequest)request.Body;
		Debug.LogError("Couldn't create quest " + req.missionID);
	}

	private void StartCreatedMissionErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
	}
	
	private void QuestItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
        QuestHandler handler = (QuestHandler)viewContext[0];
        
		GSFGetQuestItemsSvc.GSFResponse res = (GSFGetQuestItemsSvc.GSFResponse)response.Body;
		foreach (GSFPlayerQuestObject qo in res.playerQuestObjects)
		{
	        AddNewCollectedItem(qo);
		}
		
		if (handler != null)
		{
			handler(mEvent);
		}
	}
	
	private void QuestItemsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
        QuestHandler handler = (QuestHandler)viewContext[0];
        
		// Even when loading items fails, the handler still receives the event, just without
		// collected items.
		if (handler != null)
		{
			handler(mEvent);
		}
	}
	
	public override void CollectQuestItem(QuestBase quest, string itemId, int quantity)
	{
		base.CollectQuestItem(quest, itemId, quantity);

        // itemId must parse as a decimal long, or long.Parse throws before any request is sent.
        parent.AddQuestItem(quest.playerQuestId, quest.template.oid, null, new GSFOID(long.Parse(itemId)), quantity, string.Empty, null, new GSFObjectPosition(), null, null, string.Empty, null, OnAddQuestItem, OnAddQuestItemError);
	}

	public override void OnAwardOfferedNotify (Notification notification)
	{
		base.OnAwardOfferedNotify (notification);

		if (notification.notificationType == NotificationTypes.AwardOffered)
		{
			// Only award offers sent by this event's own player quest reach the registered
			// handlers.
			if (notification.sendingObjectId == mEvent.playerQuestId)
			{
				if (mProcessAwardsHandlers != null)
				{
					mProcessAwardsHandlers(notification);
				}
			}
		}
	}

	private void OnAddQuestItem(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFAddQuestItemSvc.GSFRequest req = (GSFAddQuestItemSvc.GSFRequest)request.Body;
		// Merges by template id: with 3 already collected and a count of 2, the entry becomes 5
		// and 5 is reported to the contribution handlers; an unknown id gets a new entry.
		QuestParticipant.QuestItemCollectInfo item = mEvent.participants[ClientManager.Instance.player.oid].collectedItems.Find((QuestParticipant.QuestItemCollectInfo i) => { return (i.templateId == req.itemId); });
		if (item != null)
		{
			item.quantity += req.count;
		}
		else
		{
            item = AddNewCollectedItem(req.itemId, req.count);
		}
		
		if (item != null)
		{
		    UpdateContributionHandlers(req.itemId, item.quantity);
        }
	}
	
	private void OnAddQuestItemError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
	}
    
    public override void OnStartSvc(GSFStartQuestSvc.GSFResponse response, GSFStartQuestSvc.GSFRequest request, params object[] viewContext)
    {
        QuestHandler handler = (QuestHandler)viewContext[0];
        
        // The handler is called only when the start response reports isStarted.
        if (response.isStarted && handler != null)
        {
            handler(mEvent);
        }
    }    

	public override void OnCreateSvc (GSFCreateQuestSvc.GSFResponse response, GSFCreateQuestSvc.GSFRequest request)
	{
		base.OnCreateSvc (response, request);
		// mEvent is replaced by the parent's quest for the new id; the as-cast yields null when
		// that quest is not a WorldEvent.
		mEvent = parent.GetQuestByInstanceId(response.playerQuestId) as WorldEvent;
	}
	
	private void ServerErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
	}
    
    private void ShowUIDetails(USToggleMobDetails.UIQuestDetails details)
    {
        // Requests for any other quest type are ignored.
        if (details.questType != QuestType.WorldEvent)
        {
            return ;
        }
        mUIScript.ShowUIDetails(details.show, mEvent);
    }    

    public delegate void ProcessAwardHandler(Notification award);
    public delegate void QuestHandler(QuestBase quest);
}
