/*
 * Keeps the other players' avatars in the scene in step with server notifications: it creates,
 * rebuilds, moves, animates and removes remote player objects, along with the props, particles and
 * fishing gear attached to them. Add notifications are queued, and Update drains them.
 * CreateSyncPlayer records a SpawnInfo and requests player details, HandlePlayerDetails queues the
 * details, Update hands them to ProcessPlayerDetailStruct, and the AvatarAssembler load it starts
 * ends in LoadPlayerObjectCallback. The mLoadingAvatar flag, backed by a ten-second timeout, holds
 * back new adds while a build runs, and mBlockAction holds back a player's actions until its
 * avatar exists. Removals that race a build are marked in mImmediateDestroy and applied when it
 * finishes, and every tenth frame avatars are binned by camera side and shown or hidden.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class PlayerInstancesManager : BaseCommunicationManager
{
	/// <summary>
	/// Build record for one player, keyed in mSpawnInfo. CreateSyncPlayer fills in the transform
	/// and action states, ProcessPlayerDetailStruct adds the details, assembler, items and name,
	/// and LoadPlayerObjectCallback sets gameObject.
	/// </summary>
	public class SpawnInfo
	{
		public Vector3 pos;
		public Quaternion rot;
		/// <summary>
		/// Rotation of the animation child, kept apart from the body rotation rot;
		/// ReCreateSyncPlayer reads it from the SyncMoveController's animation object.
		/// </summary>
		public Quaternion animationRotation;
		
		public GSFOID oid;
        public GSFOtherPlayerDetails details;
        public GameObject gameObject;
		
		public AvatarAssembler assembler;
		
		public List<GSFPlayerItem> playerItems;
		
		public string playerName;
		
		/// <summary>
		/// States replayed through SyncPlayerAction once the avatar is built; while actions are
		/// blocked, each incoming state request replaces this whole list with just itself.
		/// </summary>
		public List<GSFPlayerActionNotify.GSFRequest> actionStates;
	}
	
	/// <summary>
	/// The constructor is private, so this field is the only instance and all the state below is
	/// shared through it.
	/// </summary>
	public static readonly PlayerInstancesManager Instance = new PlayerInstancesManager();

    public static GameObject PFAvatar = null;
	
	/// <summary>
	/// Read only in Start and Stop, so it must hold the same value at both calls for the seven sync
	/// listeners to be removed again.
	/// </summary>
	public bool EnableSync = true;
	
	/// <summary>
	/// Adds from interest-list notifications; Update builds all of them in one pass whenever no
	/// build is loading.
	/// </summary>
	Queue<GSFAddPlayerNotify.GSFRequest> mAddPlayerQueue = new Queue<GSFAddPlayerNotify.GSFRequest>();
	/// <summary>
	/// Adds that arrived while the local player was missing or a build was loading; Update retries
	/// them in order and stops at the first one that is deferred again.
	/// </summary>
	Queue<GSFAddPlayerNotify.GSFRequest> mCreateQueue = new Queue<GSFAddPlayerNotify.GSFRequest>();
    /// <summary>
    /// Ids whose removal came before their avatar existed. A mark is consumed either when the
    /// queued add is dequeued, which skips the add, or when the build finishes, which destroys the
    /// new avatar.
    /// </summary>
    List<long> mImmediateDestroy = new List<long>();
    /// <summary>
    /// Ids whose build started in CreateSyncPlayer and has not reached LoadPlayerObjectCallback;
    /// lets RemoveSyncPlayer defer removing an avatar that is still loading.
    /// </summary>
    List<long> mAddingList = new List<long>();
	
	/// <summary>
	/// Id being rebuilt by ReCreateSyncPlayer; a change notification for this id that arrives
	/// mid-build is parked in mChangeRequest instead of starting another rebuild.
	/// </summary>
	private GSFOID mCreatedPlayerId = null;
	/// <summary>
	/// Holds only the latest parked change; Update replays it once no build is loading, and a
	/// finished build or the player's removal clears it.
	/// </summary>
	private GSFChangeObjectNotify.GSFRequest mChangeRequest = null;
	
	/// <summary>
	/// Set by CreateSyncPlayer and cleared by LoadPlayerObjectCallback or the timeout in Update.
	/// While it is set, notified adds are deferred and neither add queue is drained.
	/// </summary>
	private bool mLoadingAvatar = false;
	
    /// <summary>
    /// Finished avatars keyed by player id as a long; entries are added only when a build
    /// completes, so GetSyncPlayer returns null for players still loading.
    /// </summary>
    private Dictionary<long, GameObject> mPlayerCache = new Dictionary<long,GameObject>();
	
	/// <summary>
	/// Entries are added or overwritten per build and nothing in this class removes them, so
	/// details stay readable through GetOtherPlayerTier after the avatar is removed.
	/// </summary>
	private Dictionary<GSFOID, SpawnInfo> mSpawnInfo = new Dictionary<GSFOID, SpawnInfo>();
	public Dictionary< GSFOID, SpawnInfo > GetSpawnInfo { get { return mSpawnInfo; } }
	
	/// <summary>
	/// Filled from every processed details struct, even for players with no pending build, and
	/// never cleared here.
	/// </summary>
	private Dictionary<GSFOID, string> mPlayerWorldNames = new Dictionary<GSFOID, string>();
	
	/// <summary>
	/// True while a player's avatar is building. During that time SyncPlayerAction stores or drops
	/// the player's actions and ReCreateSyncPlayer refuses to run, until LoadPlayerObjectCallback
	/// sets it false.
	/// </summary>
	private Dictionary<GSFOID, bool> mBlockAction = new Dictionary<GSFOID, bool>();
	
	/// <summary>
	/// Set through DisableAnimation; when true, the periodic pass in Update hides every cached
	/// avatar instead of sorting them by camera.
	/// </summary>
	bool IgnoreSortLogic = false;

    /// <summary>
    /// Two lists keyed by the short value of PlayerBins.In and PlayerBins.Out. SortIntoBins
    /// rebuilds both, and CalculateByBin shows the In list and hides the Out list.
    /// </summary>
    Dictionary<short, List<long>> mPlayerBins = new Dictionary<short, List<long>>();
	public Dictionary<short, List<long>> playerBins { get { return mPlayerBins; } }
	
	/// <summary>
	/// Actions that arrived while the loading screen was up; Update replays them all, in arrival
	/// order, once the screen closes.
	/// </summary>
	private Queue<GSFPlayerActionNotify.GSFRequest> mActionQueue = new Queue<GSFPlayerActionNotify.GSFRequest> ();
	
	/// <summary>
	/// Validated details from the asynchronous callback; Update processes one per frame, so avatar
	/// assembly always starts from the frame loop.
	/// </summary>
	private Queue<GSFOtherPlayerDetails> mPlayerDetailsStructQueue = new Queue<GSFOtherPlayerDetails> ();
	
	/// <summary>
	/// Seconds left before mLoadingAvatar is forced false, so a build whose callback never comes
	/// cannot hold back adds indefinitely; every CreateSyncPlayer resets it to 10.
	/// </summary>
	private float mAvatarLoadTimeout = 0f;
	
	/// <summary>
	/// Avatars already removed from the cache and waiting for Destroy; Update destroys one per
	/// frame.
	/// </summary>
	private Queue<GameObject> mGoToRemoveQueue = new Queue<GameObject> ();
	public Dictionary<long, GameObject> playerCache { get { return mPlayerCache; } }
	/// <summary>
	/// Both bins must exist before any sort, since SortIntoBin and CalculateByBin index them
	/// without checking.
	/// </summary>
	private PlayerInstancesManager()
    {
        mPlayerBins[(short)PlayerBins.In] = new List<long>();
        mPlayerBins[(short)PlayerBins.Out] = new List<long>();
	}

    /// <summary>
    /// Counts removals made through RemoveSyncPlayer; Update resets it to zero at the start of
    /// every frame.
    /// </summary>
    static int createCount = 0;
	
    #region public

	/// <summary>
	/// Returns the tier id from the details stored for this player, or null when no build was ever
	/// started for the id.
	/// </summary>
	public GSFOID GetOtherPlayerTier( GSFOID oid )
	{
        SpawnInfo info;

        if (mSpawnInfo.TryGetValue(oid, out info))
        {
            return info.details.tierID;
        }

		return null;
	}
    /// <summary>
    /// Returns the world name recorded by ProcessPlayerDetailStruct, or null if no details for that
    /// player have been processed.
    /// </summary>
    public string GetOtherWorldName( GSFOID playerId )
	{
        string playerName;

        if (mPlayerWorldNames.TryGetValue(playerId, out playerName))
        {
            return playerName;
        }

		return null;
	}

    /// <summary>
    /// Registers the event handlers.
    /// </summary>
    public void Start()
    {
		// Only the seven player-sync listeners depend on EnableSync; the building, eviction and
		// object listeners are always registered.
		if(EnableSync)
		{
	        NotificationService<GSFClientNotify>.AddListener("GSFPlayerMoveNotify", SyncPlayerMoved);
	        NotificationService<GSFClientNotify>.AddListener("GSFAddPlayerNotify", SyncPlayerAdded);
	        NotificationService<GSFClientNotify>.AddListener("GSFRemovePlayerNotify", SyncPlayerRemoved);
	        NotificationService<GSFClientNotify>.AddListener("GSFInterestListNotify", SyncPlayerInterest);
            NotificationService<GSFClientNotify>.AddListener("GSFPlayerEmoteNotify", SyncPlayerEmote);
            NotificationService<GSFClientNotify>.AddListener("GSFPlayerActionNotify", SyncPlayerAction);
			NotificationService<GSFClientNotify>.AddListener("GSFChangeObjectNotify", SyncPlayerChanged);
		}

        NotificationService<GSFOID>.AddListener("EnteringBuildingEvent", OnEnteringBuilding);
        NotificationService<GSFClientNotify>.AddListener("GSFEvictNotify", PlayerEvicted);

        NotificationService<GSFClientNotify>.AddListener("GSFAddObjectNotify", OnAddObjectNotify);
        NotificationService<GSFClientNotify>.AddListener("GSFRemoveObjectNotify", OnRemoveObjectNotify);
        // A second listener on the change-object notification; when sync is enabled it runs
        // alongside SyncPlayerChanged.
        NotificationService<GSFClientNotify>.AddListener("GSFChangeObjectNotify", OnChangeObjectStateNotify);
    }

    /// <summary>
    /// Unregisters the event handlers.
    /// </summary>
    public void Stop()
    {
		if(EnableSync)
		{
	        NotificationService<GSFClientNotify>.RemoveListener("GSFPlayerMoveNotify", SyncPlayerMoved);
	        NotificationService<GSFClientNotify>.RemoveListener("GSFAddPlayerNotify", SyncPlayerAdded);
	        NotificationService<GSFClientNotify>.RemoveListener("GSFRemovePlayerNotify", SyncPlayerRemoved);
	        NotificationService<GSFClientNotify>.RemoveListener("GSFInterestListNotify", SyncPlayerInterest);
            NotificationService<GSFClientNotify>.RemoveListener("GSFPlayerEmoteNotify", SyncPlayerEmote);
            NotificationService<GSFClientNotify>.RemoveListener("GSFPlayerActionNotify", SyncPlayerAction);
			NotificationService<GSFClientNotify>.RemoveListener("GSFChangeObjectNotify", SyncPlayerChanged);
		}

        NotificationService<GSFOID>.RemoveListener("EnteringBuildingEvent", OnEnteringBuilding);
        NotificationService<GSFClientNotify>.RemoveListener("GSFEvictNotify", PlayerEvicted);

        NotificationService<GSFClientNotify>.RemoveListener("GSFAddObjectNotify", OnAddObjectNotify);
        NotificationService<GSFClientNotify>.RemoveListener("GSFRemoveObjectNotify", OnRemoveObjectNotify);
        NotificationService<GSFClientNotify>.RemoveListener("GSFChangeObjectNotify", OnChangeObjectStateNotify);
    }

    /// <summary>
    /// Drops cache references only: the avatar objects are neither destroyed nor queued for
    /// removal, and bins, spawn info and block flags are left unchanged.
    /// </summary>
    public void ClearPlayers()
    {
        mPlayerCache.Clear();
    }
    #endregion
    #region local callbacks

    /// <summary>
    /// On a building change, forgets cached avatars and pending immediate-destroy marks, then
    /// recomputes whether editing is allowed at the new location.
    /// </summary>
    private void OnEnteringBuilding( GSFOID zoneId )
    {
        mPlayerCache.Clear();
        mImmediateDestroy.Clear();

        CheckEditor();
    }

    void PlayerEvicted(GSFClientNotify notification)
    {
        QuestManager.Instance.OnEvictNotify(notification);
    }
    /// <summary>
    /// Logs only when the notification's vid and lid match the current zone and building; objects
    /// anywhere else are ignored.
    /// </summary>
    private void OnAddObjectNotify(GSFClientNotify notification)
    {
        GSFAddObjectNotify.GSFRequest request = notification.Body as GSFAddObjectNotify.GSFRequest;

        if ((request.vid == ZoneManager.Instance.CurrentID) && (request.lid == ZoneManager.Instance.currentBuildingId))
        {
            Debug.Log("OnAddObjectNotify");
        }
    }

    /// <summary>
    /// Same zone and building filter as OnAddObjectNotify.
    /// </summary>
    private void OnRemoveObjectNotify(GSFClientNotify notification)
    {
        GSFRemoveObjectNotify.GSFRequest request = notification.Body as GSFRemoveObjectNotify.GSFRequest;

        if ((request.vid == ZoneManager.Instance.CurrentID) && (request.lid == ZoneManager.Instance.currentBuildingId))
        {
            Debug.Log("OnRemoveObjectNotify");
        }
    }

    /// <summary>
    /// Same zone and building filter as OnAddObjectNotify; it runs for every change notification,
    /// including those SyncPlayerChanged handles.
    /// </summary>
    private void OnChangeObjectStateNotify(GSFClientNotify notification)
    {
        GSFChangeObjectNotify.GSFRequest request = notification.Body as GSFChangeObjectNotify.GSFRequest;

        if ((request.vid == ZoneManager.Instance.CurrentID) && (request.lid == ZoneManager.Instance.currentBuildingId))
        {
            Debug.Log("OnChangeObjectStateNotify");
        }
    }

    /// <summary>
    /// Drops actions whose pid is the local player, so the local avatar never replays its own
    /// actions.
    /// </summary>
    private void SyncPlayerAction(GSFClientNotify msg)
    {
        GSFPlayerActionNotify notification = msg as GSFPlayerActionNotify;
        GSFPlayerActionNotify.GSFRequest request = notification.Body as GSFPlayerActionNotify.GSFRequest;
		if(request.pid.ToLong() == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
		SyncPlayerAction(request);
	}

    /// <summary>
    /// Dispatches one action by turning actionType into a name through SyncManager and matching it
    /// against the known names. Unless it returns early, every call ends by forwarding the request
    /// to QuestManager, including names that match nothing.
    /// </summary>
    private void SyncPlayerAction(GSFPlayerActionNotify.GSFRequest request){
		
		// While the loading screen is up, the request joins mActionQueue and Update replays it
		// later, so its order relative to other held actions is kept.
		if(AWLoadingScreen.isActive)
		{
			mActionQueue.Enqueue(request);
			return;
		}
		else if(mBlockAction.ContainsKey(request.pid) && mBlockAction[request.pid])
		{
			SpawnInfo info;
			if(mSpawnInfo.TryGetValue(request.pid, out info) && request.isState)
			{
                List<GSFPlayerActionNotify.GSFRequest> stateList = new List<GSFPlayerActionNotify.GSFRequest>();
				stateList.Add(request);
				info.actionStates = stateList;
			}
			return;
		}

        int actionType = request.actionType;
        string nameStr = SyncManager.ToActionNotifyString((SyncManager.ActionNotifyType)actionType);
          
        // The jump force is read from parameters with float.Parse, which throws if the text is not
        // a number.
        if (nameStr == "Jump")
        {
            JumpSyncPlayer(request.pid.ToLong(), float.Parse(request.parameters));
        }
		else if (nameStr == "StopItemAction")
		{
			StopActionSyncPlayer(request.pid.ToLong());
		}
        else if (nameStr == "ItemAction")
        {
			// Without both a position and a rotation, only the animation plays; with both, the
			// avatar is first moved into that pose.
			if(request.pos == null || request.qth == null)
			{
				ActionSyncPlayer(request.pid.ToLong(), request.parameters);
			}
			else
			{
				Vector3 pos = AffinityConversion.ToUnityVector3(request.pos);
				Quaternion rot = AffinityConversion.ToUnityQuaterion(request.qth);
				ActionSyncPlayer(request.pid.ToLong(), request.parameters, pos, rot);
			}
		}
		else if (nameStr == "FishingCastAction")
		{
			// clearState ends the cast and removes the bobber; otherwise the cast is played toward
			// request.pos.
			if (request.clearState)
			{
				StopFishingCastActionSyncPlayer(request.pid.ToLong());
			}
			else
			{
				if (request.pos == null || request.qth == null)
				{
					FishingCastActionSyncPlayer(request.pid.ToLong(), AffinityConversion.ToUnityVector3(request.pos));
				}
				else
				{
					Vector3 fishTarget;
					fishTarget = AffinityConversion.ToUnityVector3(request.pos);
					FishingCastActionSyncPlayer(request.pid.ToLong(), fishTarget);
				}
			}
		}
        else if (nameStr == "ItemAnimate")
		{
			// Here parameters carries an LDAnimation id as text, and pid is the player using the
			// object.
			ActionSyncObject(request.pid.ToLong(), request.parameters, AffinityConversion.ToUnityVector3(request.pos));
		}
		else if (nameStr == "StopItemAnimate")
		{
			StopActionSyncObject(request.pid.ToLong(), request.parameters, AffinityConversion.ToUnityVector3(request.pos), false);
		}
        else if (nameStr == "SyncLDTrigger")
        {
            ActionSyncLDTrigger(request.pid.ToLong(), request.parameters);
        }
        else if (nameStr == "AlternativeItemPlace")
        {
            ActionPlaceTransientObject(request.pid, request.parameters);
        }
        else if (nameStr == "ItemPlace")
        {
            // The asset lookup is asynchronous; pid and parameters travel as the view context and
            // come back as viewContext[0] and viewContext[1] in OnPlaceItemGetAssets.
            QuestManager.Instance.GetAssetsByOID(request.sourceID, OnPlaceItemGetAssets, null, request.pid, request.parameters);
        }
        else if (nameStr == "ItemRemove")
        {
            ActionRemoveObject(request.pid.ToLong(), request.parameters);
        }
        else if(nameStr == "AddParticles")
		{
			ActionAddParticles(request.pid.ToLong(), request.parameters);
		}
		else if(nameStr == "RemoveParticles")
		{
			ActionRemoveParticles(request.pid.ToLong());
		}
        else if (nameStr == "BodyRotate")
        {
            // Returns before the quest forwarding at the end, unlike every other matched name.
            return;
        }
        else if(nameStr == "UpdateAvatar")
        {
            // An avatar change and a clothing change both rebuild the whole avatar, with version 0
            // passed to the details lookup.
            if (request.parameters == "Avatar")
            {
                ReCreateSyncPlayer(request.pid, 0);
            }
            else if (request.parameters == "Clothing")
            {
                ReCreateSyncPlayer(request.pid, 0);
            }
        }
        else if (nameStr == "180" || nameStr == "OneEighty")
        {
            bool left = true;
            if (nameStr == "right")
            {
                left = false;
            }

            Turn180(request.pid.ToLong(), left);
        }
        else if(nameStr == "PlayerTransformParent")
        {
            GameObject player = GetSyncPlayer(request.pid.ToLong());
            GameObject platform = null;
            if(PlatformCache.platforms == null || !PlatformCache.platforms.ContainsKey(request.parameters))
            {
                Debugger.LogError("PLATFORM NOT FOUND: " + request.parameters);
            }
            else
            {
            platform = PlatformCache.platforms[request.parameters];
            }
            if(player != null && platform != null)
            {
                SyncMoveController sm = player.GetComponent<SyncMoveController>();
                if(sm != null)
                {
                    sm.ChangePlatformParent(platform.transform);
                }
            }
        }
        else if(nameStr == "PlayerTransformUnParent")
        {
            GameObject player = GetSyncPlayer(request.pid.ToLong());
            if(player != null)
            {
                SyncMoveController sm = player.GetComponent<SyncMoveController>();
                if(sm != null)
                {
                    sm.ChangePlatformParent(sm.syncContainer);
                }
            }
        }
        else if(nameStr == "TransferableItemCreation")
        {
			// parameters in the form <path> | <deactivation date>
			if (request.parameters != null)
			{
				// attach the transferable to the player
				RestoreTransferableItem(request.targetID, request.sourceID, request.parameters);
			}
        }
        else if(nameStr == "TransferableItemRemoval")
        {
            ConsumableItemsManager.Instance.RemoveFromPlayer(request.targetID);
        }
        else if (nameStr == "TransferableItemTransferRequest")
        {
            ConsumableItemsManager.Instance.TransferToPlayer(request.targetID, request.sourceID);
        }
        else if (nameStr == "TradingWithNonMember")
        {
            // Acts only when the local player is the source of the trade.
            if (request.sourceID == ClientManager.Instance.player.oid)
            {
                TradingManager.Instance.NotifyNonMember();
            }
        }
        else if (nameStr == "SuggestEviction")
        {
            if (request.targetID == ClientManager.Instance.player.oid)
            {
                // we're suggesting that the player goes back to the other world
                ZoneManager.Instance.TravelToZone("Spring Bay", true);
            }
        }
        else if (nameStr == "SuggestSpawnWorldEvent")
        {
            // parameters must hold the spawn point id for SpawnWorldEventQuestItem.
            SpawnWorldEventQuestItem(request.pos, request.targetID, request.parameters);
        }

        // Quest logic sees every dispatched action, including names not matched above.
        QuestManager.Instance.OnSyncPlayerAction(request);
    }

    /// <summary>
    /// Picks the asset named by the action's parameters from the first returned asset's map and
    /// loads it, so AttachedObjectLoaded mounts it on the player.
    /// </summary>
    private void OnPlaceItemGetAssets(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFOID pid = viewContext[0] as GSFOID;
        string memberName = viewContext[1] as string;
        GSFGetAssetsByOIDsSvc.GSFResponse castResponse = response.Body as GSFGetAssetsByOIDsSvc.GSFResponse;

        GSFAsset projectileAsset = CMSAssetHelper.GetAssetFromAssetMap(castResponse.assets[0].assetMap, memberName);

        if (projectileAsset == null)
        {
            Debugger.LogError("AttachQuestProp: Asset was null!");
            return;
        }

        DownloadManager.LoadAsset(projectileAsset.fullUrl, AttachedObjectLoaded, typeof(GameObject), pid);
    }

    /// <summary>
    /// Spawns one more item for the active world-event quest, but only if the notified quest id
    /// matches it and the spawn point's quota is not yet reached. parameters is the spawn point id
    /// as a decimal long, and long.Parse throws on anything else.
    /// </summary>
    private void SpawnWorldEventQuestItem(GSFPosition position, GSFOID questId, object parameters)
    {
        QuestBase QuestbObj = QuestManager.Instance.GetActiveQuest(QuestType.WorldEvent);
        GSFOID worldSpawnPoint = new GSFOID(long.Parse((string)parameters));

        if(QuestbObj == null || QuestbObj.template.oid != questId)
        {
            return;
        }

        // The quota is the number of children already under spawnedObjectRoot: with spawnAmount 3
        // and three children present, nothing is added.
        if (QuestbObj.spawnedObjectRoot == null || QuestbObj.spawnedObjectRoot.transform.childCount >= QuestbObj.spawnPoints[worldSpawnPoint].spawnAmount)
        {
            return;
        }

        GameObject itemObj = GameObject.Instantiate(QuestbObj.itemAssets[worldSpawnPoint]);
        // Places the item 100 units above the reported position plus a random point on a sphere of
        // radius 20, so repeated spawns scatter instead of stacking.
        itemObj.transform.position = AffinityConversion.ToUnityVector3(position) + new Vector3(0f, 100f, 0f) + UnityEngine.Random.onUnitSphere * 20f;
        itemObj.transform.parent = QuestbObj.spawnedObjectRoot.transform;
        // The item's name is the spawn point id as a decimal string.
        itemObj.name = worldSpawnPoint.ToLong().ToString();
    }

	/// <summary>
	/// A change to a player whose avatar exists rebuilds it at the new version. If that player is
	/// the one being rebuilt, the request is parked for Update instead, and the latest parked
	/// request wins.
	/// </summary>
	private void SyncPlayerChanged(GSFClientNotify msg)
    {
		
        GSFChangeObjectNotify notification = msg as GSFChangeObjectNotify;
        GSFChangeObjectNotify.GSFRequest request = notification.Body as GSFChangeObjectNotify.GSFRequest;
		if(request.instanceId.ToLong() == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}

		if(GetSyncPlayer(request.instanceId.ToLong()) != null)
        {
			ReCreateSyncPlayer(request.instanceId, request.ver);
        } else if (mCreatedPlayerId != null && request.instanceId == mCreatedPlayerId)
        {
			mChangeRequest = request;
        }

        // The friends journal snapshot is marked dirty for every non-local change, whether or not
        // an avatar exists.
        JournalFriendsServices.Instance.SetSnapshotDirtyByPlayerId(request.instanceId);
	}
	
	private void SyncPlayerEmote(GSFClientNotify msg)
    {
        GSFPlayerEmoteNotify notification = msg as GSFPlayerEmoteNotify;
        GSFPlayerEmoteNotify.GSFRequest request = notification.Body as GSFPlayerEmoteNotify.GSFRequest;
		if(request.pid.ToLong() == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
		EmoteSyncPlayer(request.pid.ToLong(), request.parameters);
	}
	
    /// <summary>
    /// Expects exactly two positions, source then destination; any other count is ignored, as are
    /// players without a built avatar.
    /// </summary>
    private void SyncPlayerMoved(GSFClientNotify msg)
    {
        GSFPlayerMoveNotify notification = msg as GSFPlayerMoveNotify;
        GSFPlayerMoveNotify.GSFRequest request = notification.Body as GSFPlayerMoveNotify.GSFRequest;
		if(request.pid.ToLong() == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
        GameObject go = GetSyncPlayer(request.pid.ToLong());
		if(go == null)
		{
			return;
		}
		
        if (request.pos.Count != 2)
        {
            return;
        }
		
        SyncMoveController sm = go.GetComponent<SyncMoveController>();
		if(sm == null)
		{
            return;
		}

        Quaternion bodyRot = AffinityConversion.ToUnityQuaterion(request.qth);
        Quaternion animRot = AffinityConversion.ToUnityQuaterion(request.secondQth);

        Vector3 sourcePos = AffinityConversion.ToUnityVector3(request.pos[0]);
        Vector3 destPos = AffinityConversion.ToUnityVector3(request.pos[1]);

        bool forceTeleport = false;

        // A t of 1 on the source position forces a teleport. The destination's t is read as
        // milliseconds, so a t of 500 gives a 0.5 second move.
        if (request.pos[0].t == 1)
            forceTeleport = true;

        sm.MoveSyncPlayer(sourcePos, destPos, bodyRot, animRot, request.pos[1].t / 1000.0f, forceTeleport);
    }
	
	/// <summary>
	/// Same as SyncPlayerAdded, but reports whether the build started, so Update's drain loop can
	/// stop once a request has been sent back to mCreateQueue.
	/// </summary>
	private bool SyncPlayerAddedQueued(GSFAddPlayerNotify.GSFRequest request)
	{
        if (request == null)
        {
            UnityEngine.Debug.LogError("Couldn't add null msg user");
            return false;
        }
        // Deferring puts the request at the back of mCreateQueue. In Update's loop, the first
        // successful call sets mLoadingAvatar, so the next request is deferred and the loop
        // breaks; each drain starts at most one build.
        if(PlayerController.Instance == null || PlayerController.Instance.gameObject == null || mLoadingAvatar)
		{
			CreateQueue(request);
			return false;
		}
		
        Vector3 pos = AffinityConversion.ToUnityVector3(request.pos);
		Quaternion qth = AffinityConversion.ToUnityQuaterion(request.qth);
		Quaternion secondQth = AffinityConversion.ToUnityQuaterion(request.secondQth);

        CreateSyncPlayer(request.pid, pos, qth, secondQth, request.actionState, request.ver);
		return true;
	}
	
	/// <summary>
	/// Builds the avatar at once if the local player exists and no build is loading; otherwise the
	/// add waits in mCreateQueue.
	/// </summary>
	private void SyncPlayerAdded(GSFClientNotify msg)
    {
        GSFAddPlayerNotify notification = msg as GSFAddPlayerNotify;
        GSFAddPlayerNotify.GSFRequest request = notification.Body as GSFAddPlayerNotify.GSFRequest;

        if (msg == null)
        {
            UnityEngine.Debug.LogError("Couldn't add null msg user");
            return;
        }
        if(PlayerController.Instance == null || PlayerController.Instance.gameObject == null || mLoadingAvatar)
		{
			CreateQueue(request);
			return;
		}
		
        Vector3 pos = AffinityConversion.ToUnityVector3(request.pos);
		Quaternion qth = AffinityConversion.ToUnityQuaterion(request.qth);
		Quaternion secondQth = AffinityConversion.ToUnityQuaterion(request.secondQth);

        CreateSyncPlayer(request.pid, pos, qth, secondQth, request.actionState, request.ver);
	}

    /// <summary>
    /// Cancels any parked rebuild for the player before removing the avatar, so Update will not
    /// rebuild a removed player; then clears that player's quest, consumable and trading state.
    /// </summary>
    private void SyncPlayerRemoved(GSFClientNotify msg)
    {
        GSFRemovePlayerNotify notification = msg as GSFRemovePlayerNotify;
        GSFRemovePlayerNotify.GSFRequest request = notification.Body as GSFRemovePlayerNotify.GSFRequest;
		
		if(mCreatedPlayerId == request.pid)
		{
            mCreatedPlayerId = null;
			mChangeRequest = null;
		}
		
		RemoveSyncPlayer(request.pid.ToLong(),false);

        QuestManager.Instance.OnSyncPlayerRemovedNotify(notification);
        ConsumableItemsManager.Instance.RemoveAllFromPlayer(request.pid);
        TradingManager.Instance.StopTradingSession(request.pid);
    }

    /// <summary>
    /// Removals apply at once, while adds only join mAddPlayerQueue for Update. A removal whose add
    /// is still queued becomes an mImmediateDestroy mark, so Update skips that add.
    /// </summary>
    private void SyncPlayerInterest(GSFClientNotify msg)
    {
        GSFInterestListNotify notification = msg as GSFInterestListNotify;

        GSFInterestListNotify.GSFRequest request = notification.Body as GSFInterestListNotify.GSFRequest;

        if (request.removes != null)
        {
            foreach (GSFRemovePlayerNotify.GSFRequest playerRemove in request.removes)
            {
				RemoveSyncPlayer(playerRemove.pid.ToLong(),false);
            }
        }

        if (request.adds != null)
        {
            foreach (GSFAddPlayerNotify.GSFRequest playerAdd in request.adds)
            {
                mAddPlayerQueue.Enqueue(playerAdd);
            }
        }
    }
	
	/// <summary>
	/// Resolves an id to an avatar: the local player's own object for the local id, the cached
	/// avatar for others, and null when the local player is not set up or the id is not cached.
	/// </summary>
	public GameObject GetSyncPlayer(long oid)
    {
		if(PlayerController.Instance == null || ClientManager.Instance.player == null)
		{
			return null;
		}
		
		if(oid == ClientManager.Instance.player.oid.ToLong())
		{
			return PlayerController.Instance.gameObject;
		}
		
		GameObject playerAvatar = null;
        if (mPlayerCache.ContainsKey(oid))
        {
            playerAvatar = mPlayerCache[oid];
        }

        return playerAvatar;
    }

	/// <summary>
	/// Starts an asynchronous build: marks the id as in progress, stores a SpawnInfo with the pose
	/// and states, blocks the player's actions, sets the loading flag with a 10 second timeout, and
	/// requests details, which arrive in HandlePlayerDetails.
	/// </summary>
	private void CreateSyncPlayer(GSFOID gsfOid, Vector3 pos, Quaternion rot, Quaternion animationRotation, List<GSFPlayerActionNotify.GSFRequest> states, long version)
    {
		long oid = gsfOid.ToLong();
        if(ClientManager.Instance.player != null && oid == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
        mAddingList.Add(oid);
		
		SpawnInfo si = new SpawnInfo();
		si.oid = gsfOid;
		si.rot = rot;
		si.animationRotation = animationRotation;
		si.pos = pos;
		
        mLoadingAvatar = true;
		mAvatarLoadTimeout = 10f;

        // Overwrites any earlier SpawnInfo for the id, so a rebuild starts from fresh details.
        mSpawnInfo[gsfOid] = si;
		
		si.actionStates = states;
		mBlockAction[gsfOid] = true;
        // Version selects which player details are fetched; change notifications pass their ver,
        // and avatar or clothing actions pass 0.
        PlayerInfoCache.Instance.GetPlayerDetails(gsfOid, version, HandlePlayerDetails);
    }

    /// <summary>
    /// Rebuilds an existing avatar in place: captures its position, body rotation and animation
    /// rotation, removes it, and starts a new build at that pose. It does nothing for the local
    /// player, for a player still building, or when the avatar or its animation object is missing.
    /// </summary>
    private void ReCreateSyncPlayer(GSFOID oid, long version)
    {
		
		if(oid == null || ClientManager.Instance == null || ClientManager.Instance.player == null || ClientManager.Instance.player.oid == null)
		{
			return;
		}
		
        if (oid.ToLong() == ClientManager.Instance.player.oid.ToLong())
        {
            return;
        }
		
		if(mBlockAction.ContainsKey(oid) && mBlockAction[oid])
		{
			return;
		}
		
        GameObject syncGo = GetSyncPlayer(oid.ToLong());
        if (syncGo == null)
        {
            return;
        }
		
        if(syncGo.transform == null)
		{
			return;
		}
		
        Vector3 pos = syncGo.transform.position;
        Quaternion rot = syncGo.transform.rotation;

        SyncMoveController sm = syncGo.GetComponent<SyncMoveController>();
		if(sm == null || sm.animationObject == null)
		{
			return;
		}
		
        Quaternion animRot = sm.animationObject.transform.rotation;

        // With force false, the removal becomes only a mark if an add for this id is still queued;
        // otherwise the old avatar leaves the cache and waits in mGoToRemoveQueue.
        RemoveSyncPlayer(oid.ToLong(), false);

        JournalFriendsServices.Instance.SetSnapshotDirtyByPlayerId(oid);

        // Marks the id as mid-rebuild, so SyncPlayerChanged parks further changes until
        // LoadPlayerObjectCallback clears the mark.
        mCreatedPlayerId = oid;
        // States are null, so no action state is replayed on the rebuilt avatar.
        CreateSyncPlayer(oid, pos, rot, animRot, null, version);
    }

    protected virtual void CreateErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));
    }
    #endregion

    #region Player Details Request
    /// <summary>
    /// Callback of the details request. Details lacking an avatar or player id are rejected; the
    /// rest are queued so Update processes one per frame. After a rejection, only the 10 second
    /// timeout clears mLoadingAvatar.
    /// </summary>
    private void HandlePlayerDetails(GSFOID inPlayerID, GSFOtherPlayerDetails playerDetails, params object[] parameters)
    {
        if (playerDetails == null)
        {
            Debug.LogError("Player detail is null " + inPlayerID);
            return;
        }

        if (playerDetails.playerAvatar == null)
        {
            Debug.LogError("Player avatar is null " + inPlayerID);
            return;
        }

        if (playerDetails.playerAvatar.playerID == null)
        {
            Debug.LogError("Player ID is null " + inPlayerID);
            return;
        }
        mPlayerDetailsStructQueue.Enqueue(playerDetails);
    }
	
    /// <summary>
    /// Records the world name for any player. Only if a build was started for this id does it store
    /// the details, assembler, clothing and name, then start loading the avatar with that SpawnInfo
    /// as the callback parameter.
    /// </summary>
    private void ProcessPlayerDetailStruct(GSFOtherPlayerDetails playerDetails)
    {
        GSFOID playerId = playerDetails.playerAvatar.playerID;
        mPlayerWorldNames[playerId] = playerDetails.worldName;

        if (mSpawnInfo.ContainsKey(playerId) == false)
        {
			return;
        }

         JournalFriendsServices.Instance.SetSnapshotDirtyByPlayerId(playerId);
		
		mSpawnInfo[playerId].details = playerDetails;
		
        AvatarAssembler assemb = new AvatarAssembler(playerDetails.playerAvatar, false);
		mSpawnInfo[playerId].assembler = assemb;
		
		mSpawnInfo[playerId].playerItems = playerDetails.clothing;
		
		mSpawnInfo[playerId].playerName = playerDetails.worldName;

        // The display name falls back from world name, to player name, to the id's string form.
        if (string.IsNullOrEmpty(mSpawnInfo[playerId].playerName))
        {
            mSpawnInfo[playerId].playerName = playerDetails.playerName;
            
            if (string.IsNullOrEmpty(mSpawnInfo[playerId].playerName))
            {
                mSpawnInfo[playerId].playerName = playerId.ToString();
            }
        }
		
        assemb.LoadAvatar(LoadPlayerObjectCallback, mSpawnInfo[playerId]);
    }

    /// <summary>
    /// Finishes a build: replaces any cached avatar for the id, attaches the sync scripts, caches
    /// the new object and clears the rebuild and in-progress marks. The avatar is then destroyed at
    /// once if a removal arrived during loading; otherwise actions are unblocked, states replayed,
    /// clothing applied and the avatar binned.
    /// </summary>
    public void LoadPlayerObjectCallback(GameObject gameObject, object param)
    {
		// A param that is not a SpawnInfo is ignored, leaving mLoadingAvatar set until the
		// timeout.
		if(param == null)
		{
			return;
		}
		
		if (!(param is SpawnInfo))
		{
			return;
		}

		SpawnInfo si = (param as SpawnInfo);
		
        // Any avatar still cached for this id is destroyed directly, since the new object takes
        // its place in the cache.
        GameObject oldgo = GetSyncPlayer(si.oid.ToLong());
        if (oldgo != null)
        {
            GameObject.Destroy(oldgo);
        }
		

		si.assembler.AttachSyncPlayerScripts(si);
		gameObject.name = si.playerName;

		si.gameObject = gameObject;

		//load up the ready object
		mPlayerCache[si.oid.ToLong()] = gameObject;
		
        mCreatedPlayerId = null;
        mChangeRequest = null;

        CheckEditor();
		
        mAddingList.Remove(si.oid.ToLong());

        // If a removal came during loading, the new avatar goes through a forced RemoveSyncPlayer,
        // which skips the queue checks and sends it straight to mGoToRemoveQueue.
        if (mImmediateDestroy.Contains(si.oid.ToLong()))
        {
            mImmediateDestroy.Remove(si.oid.ToLong());
            RemoveSyncPlayer(si.oid.ToLong(), true);
			mBlockAction[si.oid] = false;
            mLoadingAvatar = false;
            return;
        }
        // Actions are unblocked before ProcessAnimations, so the replayed states run through
        // SyncPlayerAction instead of being stored again.
        mBlockAction[si.oid] = false;
        mLoadingAvatar = false;
		ProcessAnimations(si);
		LoadClothing(si);
	// Two-bone skinning and no shadows on every skinned mesh lower the cost of each remote avatar.
	foreach (SkinnedMeshRenderer smr in si.gameObject.transform.GetComponentsInChildren<SkinnedMeshRenderer>())
	{
        smr.quality = SkinQuality.Bone2;
        smr.receiveShadows = false;
        smr.castShadows = false;
    }

        // Adds the avatar to a bin now; its visibility is applied by the next periodic
        // CalculateByBin.
        SortIntoBin(si.oid.ToLong());
        NotificationService<Mobquest>.Notify( "UpdateMobQuestLeader", null );

        // Each item is stamped with the owner's id before the list goes to the consumable manager.
        if (si.playerItems != null)
        foreach (GSFPlayerItem item in si.playerItems)
        {
            item.playerId = si.oid;
        }

        ConsumableItemsManager.Instance.UpdatePlayer(si.oid, si.playerItems, false);

        TradingManager.Instance.UpdateOtherPlayer(si.oid);
    }

    /// <summary>
    /// Dresses the avatar from the details' clothing list; skipped when the details or the clothing
    /// are missing.
    /// </summary>
    void LoadClothing(SpawnInfo info)
    {
		if(info.details == null)
		{
			return;
		}
		
		if(info.details.clothing == null)
		{
			return;
		}
		
		DressAvatarManager.Instance.DressAttire(info.gameObject, info.details.clothing, false, info.details.playerAvatar.playerID);
    }

    /// <summary>
    /// Loads each asset in the avatar map's Treenode entry as a TreeNode, passing the avatar root
    /// through to EmotesLoaded.
    /// </summary>
    void LoadEmotes(SpawnInfo info)
    {
		List<GSFAsset> emotes = null;
		
		GameObject avatarRoot = info.gameObject;
		if(avatarRoot == null)
		{
			return;
		}
		
		info.details.playerAvatar.avatar.AssetMap.TryGetValue("Treenode", out emotes);
		if(emotes != null)
		{
			foreach(GSFAsset emoteAsset in emotes)
			{
				DownloadManager.LoadAsset(emoteAsset, EmotesLoaded, typeof(TreeNode), avatarRoot, true, false);
			}
		}
    }

    /// <summary>
    /// Feeds the Emotes child of the loaded tree to the first EmoteController under the avatar;
    /// nothing happens if the avatar is gone or has no EmoteController.
    /// </summary>
    void EmotesLoaded(string path, object treeNode, object param)
    {
		GameObject avatar = param as GameObject;
		if(avatar == null)
		{
			return;
		}
		
		EmoteController emote = avatar.GetComponentInChildren<EmoteController>();
		if(emote != null)
		{
			emote.LoadEmotes((treeNode as TreeNode).GetChild("Emotes"));
		}
    }
	
	/// <summary>
	/// Switches to renderer-based animation culling, so off-screen avatars are not animated, then
	/// replays the stored states in order. It must run after mBlockAction is cleared, or the states
	/// would only be stored again.
	/// </summary>
	void ProcessAnimations(SpawnInfo info)
	{
		GameObject go = info.gameObject;
		if(go == null)
		{
			return;
		}
		
		SyncMoveController sm = go.GetComponent<SyncMoveController>();
		if(sm == null)
		{
			return;
		}
		
		Animation anim = sm.animationObject;
		
		if(anim == null)
		{
			Debug.LogError(go.name + " Player does not have animation object");
			return;
		}
		
		anim.cullingType = AnimationCullingType.BasedOnRenderers;
		
		if(info.actionStates != null)
		{
			foreach(GSFPlayerActionNotify.GSFRequest state in info.actionStates)
			{
				SyncPlayerAction(state);
			}
		}
		
	}

    /// <summary>
    /// Ignores the local player and avatars without a SyncMoveController.
    /// </summary>
    private void Turn180(long oid, bool left)
    {
        if(ClientManager.Instance.player == null || oid == ClientManager.Instance.player.oid.ToLong())
        {
            return;
        }

        GameObject go = GetSyncPlayer(oid);
        if(go == null)
        {
            return;
        }
        SyncMoveController sm = go.GetComponent<SyncMoveController>();
        if(sm == null)
        {
            return;
        }

        sm.Turn180(left);
    }

    /// <summary>
    /// Removes a remote avatar, or defers removal when the avatar is not built yet. Without force,
    /// a queued add for the id turns the removal into an mImmediateDestroy mark. An id still
    /// mid-build is also marked, so LoadPlayerObjectCallback destroys the result. A built avatar is
    /// released from any object it uses, dropped from the cache, stripped of attire and queued for
    /// destruction.
    /// </summary>
    private void RemoveSyncPlayer(long oid, bool force)
    {
		if(ClientManager.Instance.player != null && oid == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
        if (force == false)
        {
            foreach (GSFAddPlayerNotify.GSFRequest playerAdd in mAddPlayerQueue)
            {
                if (playerAdd.pid.ToLong() == oid)
                {
                    mImmediateDestroy.Add(oid);
                    return;
                }
            }
            
            foreach (GSFAddPlayerNotify.GSFRequest playerAdd in mCreateQueue)
            {
                if (playerAdd.pid.ToLong() == oid)
                {
                    mImmediateDestroy.Add(oid);
                    return;
                }
            }
        }

        GameObject playerAvatar = GetSyncPlayer(oid);
        if (playerAvatar == null)
        {
            if (mAddingList.Contains(oid))
            {
                mImmediateDestroy.Add(oid);
            }
            return;
        }
		createCount++;

        SyncMoveController sm = playerAvatar.GetComponent<SyncMoveController>();
        if (sm != null)
        {
            string objName = sm.attachedObject;
            // A non-empty attachedObject means the player is using a scene object; it is released
            // with ignoreSyncPlayer true and the item action is stopped before the avatar goes.
            if (objName != string.Empty)
            {
				StopActionSyncObject(oid, objName, playerAvatar.transform.position, true);
				StopActionSyncPlayer(oid);
            }
        }

        if(mPlayerCache.ContainsKey(oid))
		{
			mPlayerCache.Remove(oid);
        }
        
        DressAvatarManager.Instance.UnloadAttire(playerAvatar, true);

        // Destroy waits for Update, which handles one queued object per frame.
        mGoToRemoveQueue.Enqueue(playerAvatar);
    }
	
	/// <summary>
	/// The emote is ignored unless the avatar has a SyncMoveController with an animation object.
	/// </summary>
	public void EmoteSyncPlayer(long oid, string emote)
	{
        GameObject syncGo = GetSyncPlayer(oid);
        if (syncGo == null)
        {
            return;
        }

        SyncMoveController sm = syncGo.GetComponent<SyncMoveController>();
		if(sm == null || sm.animationObject == null)
		{
			return;
		}
		
        sm.DoEmote(emote, oid);	
	}

    public void JumpSyncPlayer(long oid, float jumpForce)
    {
        GameObject syncGo = GetSyncPlayer(oid);
        if (syncGo == null)
        {
            return;
        }

        SyncMoveController sm = syncGo.GetComponent<SyncMoveController>();
        if (sm == null)
        {
            return;
        }

        sm.Jump(jumpForce);
    }

    /// <summary>
    /// The url comes straight from the action's parameters; TransientObjectLoaded attaches the
    /// loaded object as a consumable.
    /// </summary>
    public void ActionPlaceTransientObject(GSFOID oid, string url)
    {
        DownloadManager.LoadAsset(url, TransientObjectLoaded, typeof(GameObject), oid);
    }

	public void ActionPlaceObject(GSFOID oid, string url)
    {
        DownloadManager.LoadAsset(url, AttachedObjectLoaded, typeof(GameObject), oid);
    }

    /// <summary>
    /// Attaches the loaded object through ConsumableItemsManager, using a new item with a fresh id
    /// and the owning player set; nothing happens if the avatar is gone or the load returned null.
    /// </summary>
    void TransientObjectLoaded(string path, object gameObj, object param)
    {
        GSFOID oid = param as GSFOID;
        GameObject go = GetSyncPlayer(oid.ToLong());

        if (go == null)
        {
            return;
        }

        if (gameObj == null)
        {
            return;
        }

        GSFPlayerItem item = new GSFPlayerItem();
        item.oid = new GSFOID();
        item.playerId = oid;
        item.item = new GSFItem();
        
        ConsumableItemsManager.Instance.AttachToPlayer(go, path, gameObj as GameObject, item);
        item = null;
    }

    /// <summary>
    /// Undoes AttachedObjectLoaded: shows everything under the right-hand mount again, destroys the
    /// named item, and switches back to the animation set saved in prenimationSet.
    /// </summary>
    public void ActionRemoveObject(long oid, string itemName)
    {

        GameObject go = GetSyncPlayer(oid);
		if(go == null)
		{
            return;
        }

        Transform parent = AvatarManager.FindTransformInChildren(go.transform, MountPointType.BONRhand.ToString());
        if(parent != null)
        {
            foreach(Transform t in parent)
            {
                t.gameObject.SetActiveRecursively(true);
            }
        }

        Transform target = AvatarManager.FindTransformInChildren(go.transform, itemName);
        if (target != null)
        {
            // DestroyImmediate removes the item this frame, so later lookups by name no longer
            // find it.
            GameObject.DestroyImmediate(target.gameObject);
        }

        CharacterAnimations ca = go.GetComponent<CharacterAnimations>();
        if(ca != null)
        {
            if(!String.IsNullOrEmpty(ca.prenimationSet))
            {
                ca.SwitchSet(ca.prenimationSet);
            }
            ca.ResetIdleTime();
        }
    }
	
    /// <summary>
    /// Instantiates the loaded prop and mounts it on the player's avatar, hiding any prop already
    /// on the same mount point.
    /// </summary>
    void AttachedObjectLoaded(string path, object gameObj, object param)
    {
        GSFOID oid = param as GSFOID;
        GameObject go = GetSyncPlayer(oid.ToLong());

        if (go == null)
        {
            return;
        }

        if (gameObj == null)
        {
            return;
        }

        GameObject newObj = UnityEngine.Object.Instantiate(gameObj as GameObject);

        LDSimpleTrigger[] sts = newObj.GetComponentsInChildren<LDSimpleTrigger>();
        foreach (LDSimpleTrigger st in sts)
        {
            // Appends the player id to each trigger's event name, so copies held by different
            // players raise different events; for id 42, event "Open" becomes "Open42".
            st.triggerEvent += oid.ToLong().ToString();
        }
        LDMultiStageTrigger[] mts = newObj.GetComponentsInChildren<LDMultiStageTrigger>();
        foreach (LDMultiStageTrigger mt in mts)
        {
            mt.triggerEvent += oid.ToLong().ToString();
        }
        // A prop without an AvatarSlot defaults to the right hand.
        AvatarSlot slot = newObj.GetComponent<AvatarSlot>();
        if (slot == null)
        {
            slot = newObj.AddComponent<AvatarSlot>();
            slot.category = ItemType.RightHand;
            slot.mountPoint = MountPointType.BONRhand;
        }

        string mountpoint = slot.mountPoint.ToString();
        Transform parent = AvatarManager.FindTransformInChildren(go.transform, mountpoint);

        // playerAnimation props are parented to the avatar root instead of to a bone.
        if (slot.mountPoint == MountPointType.playerAnimation)
        {
            mountpoint += oid.ToLong().ToString();
            parent = go.transform;
        }

        // Existing props on the same mount point are hidden, not destroyed; ActionRemoveObject
        // shows right-hand ones again.
        if(parent != null)
        {
            AvatarSlot[] old = parent.gameObject.GetComponentsInChildren<AvatarSlot>();
            foreach(AvatarSlot o in old)
            {
                if(o.mountPoint == slot.mountPoint)
                {
                    o.gameObject.SetActiveRecursively(false);
                }
            }
        }

        // Zero local position puts the prop exactly on the mount point.
        newObj.transform.parent = parent;
        newObj.transform.position = new Vector3(0, 0, 0);
        newObj.transform.localPosition = new Vector3(0, 0, 0);
		newObj.transform.rotation = new Quaternion (0, 0, 0, 0);

        // Saves the current set in prenimationSet so ActionRemoveObject can switch back, then uses
        // the prop's set if it names one.
        CharacterAnimations ca = go.GetComponent<CharacterAnimations>();
        if(ca != null)
        {
            if(ca.currentAnimationSet != null)
            {
                ca.prenimationSet = ca.currentAnimationSet.name;
            }
            if(!String.IsNullOrEmpty(slot.characterAnimationSet))
            {
                ca.SwitchSet(slot.characterAnimationSet);
            }
            ca.ResetIdleTime();
        }
    }
	
	void ActionAddParticles(long oid, string url)
	{
		GameObject go = GetSyncPlayer(oid);
		if(go != null)
			{
			ItemDeliveryParticleEffects.Instance.AttachToPlayer(url, go, false);
		}
	}
	
	void ActionRemoveParticles(long oid)
	{
		GameObject go = GetSyncPlayer(oid);
		if(go != null)
		{
			ItemDeliveryParticleEffects.Instance.RemoveFromPlayer(go, false);
		}
	}
	
    /// <summary>
    /// Ends a player's use of a scripted scene object: the animation object returns under the
    /// avatar with zero local offset, then the matching LDAnimation stands the player up.
    /// </summary>
    public void StopActionSyncObject(long oid, string objectPath, Vector3 objectPos, bool ignoreSyncPlayer)
    {
		if(oid == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
        // A non-numeric path leaves the id at 0; an empty path takes the hash of the avatar's
        // attachedObject string as the id instead.
        int ldaID = 0;
        int.TryParse(objectPath, out ldaID);

        GameObject syncGo = GetSyncPlayer(oid);
        if (syncGo == null)
        {
            return;
        }

        SyncMoveController sm = syncGo.GetComponent<SyncMoveController>();
		if(sm == null || sm.animationObject == null)
		{
			return;
		}
        GameObject syncObj = sm.animationObject.gameObject;
        if (syncObj == null)
        {
            return;
        }

        syncObj.transform.parent = syncGo.transform;
        syncObj.transform.position = Vector3.zero;
        syncObj.transform.rotation = Quaternion.identity;
        syncObj.transform.localPosition = Vector3.zero;
        syncObj.transform.localRotation = Quaternion.identity;

        if(string.IsNullOrEmpty(objectPath))
        {
            ldaID = sm.attachedObject.GetHashCode();
        }

        List<LDAnimation> ldaList = null;
        LDAnimation.AllScripts.TryGetValue(ldaID, out ldaList);
        // Only the first script registered under the id is used.
        LDAnimation lda = ((ldaList != null) && (ldaList.Count > 0)) ? ldaList[0] : null;

        if (lda != null)
        {
			lda.SyncPlayerStandUp(syncGo, syncObj, ignoreSyncPlayer);

        }
    }
	
	
	
    /// <summary>
    /// Starts a scripted scene object for a remote player. Scripts that stop movement mark their
    /// collider as used and store the path as attachedObject, so removal can release it. The script
    /// runs only outside minigames, and only when no name up its parent chain contains a current
    /// task item's asset bundle.
    /// </summary>
    public void ActionSyncObject(long oid, string objectPath, Vector3 objectPos) 
    {
		if(oid == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
        int ldaID = 0;
        int.TryParse(objectPath, out ldaID);

        GameObject syncGo = GetSyncPlayer(oid);
        if (syncGo == null)
        {
            return;
        }
		
		List<LDAnimation> ldaList = null;
        LDAnimation.AllScripts.TryGetValue(ldaID, out ldaList);
        LDAnimation lda = ((ldaList != null) && (ldaList.Count > 0)) ? ldaList[0] : null;

        if (lda != null)
        {
            if (lda.stopPlayerMovement)
            {
				LDScriptManager.Instance.AddUsedAnimationCollider(lda.GetGameObjectPath());
            }

			// A missing MiniGameManager also skips starting the script.
			if(MiniGameManager.Instance != null && !MiniGameManager.Instance.isInMinigame)
			{
				bool ignoreStart = false;
				if(TaskController.Instance.currentTask != null)
				{
					foreach(TaskObjectInfo info in TaskController.Instance.currentTask.TaskObjectInfos)
					{
						if(IsScriptOnTaskItem(lda,info.AssetBundle))
						{
							ignoreStart = true;
							break;
						}
					}
				}
				if (!ignoreStart)
				{
                    lda.SyncStartScript(syncGo);
				}
			}

            if (lda.stopPlayerMovement)
            {
                SyncMoveController sm = syncGo.GetComponent<SyncMoveController>();
                if (sm != null)
                {
                    sm.attachedObject = objectPath;
                }
            }
        }
    }
    #region Sync Player



    /// <summary>
    /// Moves the avatar into the given pose over 0.333 seconds, with a zero destination and
    /// identity animation rotation, then plays the item animation.
    /// </summary>
    public void ActionSyncPlayer(
        long oid, 
        string animname, 
        Vector3 pos, 
        Quaternion rot)
    {
        GameObject playerAvatar = GetSyncPlayer(oid);
        if (playerAvatar == null)
        {
            return;
        }
        SyncMoveController sm = playerAvatar.GetComponent<SyncMoveController>();
		if(sm == null)
		{
			return;
		}
        sm.MoveSyncPlayer(pos, Vector3.zero, rot, Quaternion.identity, 0.333f, false);
        sm.PlayItemAction(animname);
    }

    public void ActionSyncPlayer(long oid, string animname)
    {
        GameObject playerAvatar = GetSyncPlayer(oid);
        if (playerAvatar == null)
        {
            return;
        }
        SyncMoveController sm = playerAvatar.GetComponent<SyncMoveController>();
		if(sm == null)
		{
			return;
		}
        sm.PlayItemAction(animname);
    }

	/// <summary>
	/// Fires a simple trigger locally for another player. sync is switched off around
	/// ForceStartScript and then restored, so the forced start runs unsynced without changing the
	/// trigger's setting.
	/// </summary>
	public void ActionSyncLDTrigger(long oid, string objectPath)
	{
		if(oid == ClientManager.Instance.player.oid.ToLong())
		{
			return;
		}
		
		int ldaID = 0;
        int.TryParse(objectPath, out ldaID);
        GameObject syncGo = GetSyncPlayer(oid);
        if (syncGo == null)
        {
            return;
        }
		
		LDSimpleTrigger simpleTrigger;
		// The id parsed from objectPath selects the trigger; a non-numeric path looks up id 0.
		LDSimpleTrigger.AllLDSTs.TryGetValue(ldaID, out simpleTrigger);
		
		if(simpleTrigger != null)
		{
			bool sync = simpleTrigger.sync;
			simpleTrigger.sync = false;
			simpleTrigger.forcedTrigger = true;
			simpleTrigger.ForceStartScript(false);
			simpleTrigger.sync = sync;
		}
	}
	
	public void StopActionSyncPlayer(long oid)
	{
		GameObject playerAvatar = GetSyncPlayer(oid);
		if (playerAvatar == null)
		{
			return;
		}
		SyncMoveController sm = playerAvatar.GetComponent<SyncMoveController>();
		if(sm == null)
		{
			return;
		}
		sm.StopItemAction();
	}
	
	/// <summary>
	/// Removes any earlier bobber and line, then plays the cast animation. Only a target within 10
	/// units also gets a bobber, after a delay the length of the animation; a target 12 units away
	/// gets the animation alone.
	/// </summary>
	public void FishingCastActionSyncPlayer(long oid, Vector3 pos)
	{
		GameObject playerAvatar = GetSyncPlayer(oid);
		if (playerAvatar == null)
		{
			return;
		}
		SyncMoveController sm = playerAvatar.GetComponent<SyncMoveController>();
		if(sm == null)
		{
			return;
		}

		DestroyBobberAndLine(playerAvatar);
        float animDuration = sm.PlayItemAction("fishingCast001");
        float dist = Vector3.Distance(playerAvatar.transform.position, pos);
        if (dist > 10)
        {
            return;
        }

		// A new DelayAndExecute is added for each cast; FishingParam carries the avatar and the
		// target through the delay and the asset load.
		DelayAndExecute da = playerAvatar.AddComponent<DelayAndExecute>();
        FishingParam param = new FishingParam();
        param.go = playerAvatar;
        param.pos = pos;            
        da.StartAction(animDuration, param, LoadAndCreateBobberAndLine);
	}

    /// <summary>
    /// Hands the same FishingParam on to CreateBobberAndLine.
    /// </summary>
    private void LoadAndCreateBobberAndLine(object param)
    {
        DownloadManager.LoadAsset("Bobber.unity3d", CreateBobberAndLine, typeof(GameObject), param, true);
    }

	public void StopFishingCastActionSyncPlayer(long oid)
	{
		GameObject playerAvatar = GetSyncPlayer(oid);
		if (playerAvatar == null)
		{
			return;
		}
		SyncMoveController sm = playerAvatar.GetComponent<SyncMoveController>();
		if(sm == null)
		{
			return;
		}
		sm.StopItemAction();
		DestroyBobberAndLine(playerAvatar);
	}
	
	/// <summary>
	/// Builds the bobber and line under a BobberAndLine object placed beside the avatar, turns the
	/// avatar toward the bobber, strings a catenary from rod tip to bobber tip, and switches to the
	/// fishing idle. Nothing is created if the avatar has no action item.
	/// </summary>
	void CreateBobberAndLine(string path, object gameObj, object param)
	{
		FishingParam fParam = (FishingParam)param;
        GameObject rodtip = ActionItemManager.Instance.GetActionItemObject(fParam.go);
		
        if (rodtip != null)
        {
            GameObject bobberObject = UnityEngine.Object.Instantiate(gameObj as GameObject);
			bobberObject.transform.position = fParam.pos;
			
			GameObject lineObject = new GameObject("Line");
			Catenary catenary = lineObject.AddComponent<Catenary>();
			
			GameObject BobberAndLine = new GameObject("BobberAndLine");
			BobberAndLine.transform.parent = fParam.go.transform.parent.transform;
			
			bobberObject.transform.parent = BobberAndLine.transform;
			lineObject.transform.parent = BobberAndLine.transform;
			
			fParam.go.transform.LookAt(fParam.pos);

            FishingRodTip ArodTipScript = rodtip.GetComponent<FishingRodTip>();
            FishingRodTip bobTipScript = bobberObject.GetComponent<FishingRodTip>();

            if (ArodTipScript != null && bobTipScript != null ){
			    catenary.T1 = ArodTipScript.rodTipTransform;
			    catenary.T2 = bobTipScript.rodTipTransform;
			    catenary.W = 0.01f;
			    catenary.CE = Color.white;
			    catenary.CS = Color.white;
			    catenary.catenaryMaterial = Resources.Load("AWResources/FishingLine") as Material;
			    // The line is slightly longer than the gap between the tips: tips 2 units apart
			    // give L = 2.03.
			    float dist = Vector3.Distance(catenary.T1.position, catenary.T2.position);
			    catenary.L = dist + 0.03f;
            }
            BobberClick bobberScript = bobberObject.GetComponent<BobberClick>();
            if (bobberScript != null)
            {
                bobberScript.syncPlayerBobber = true;
            }
			
			// The layer change reaches every descendant through ChangeLayerInChildren.
			ChangeLayerInChildren(BobberAndLine, RaycastLayer.NPCSyncPlayer);

            SyncMoveController sm = fParam.go.GetComponent<SyncMoveController>();
            sm.PlayItemAction("fishingIdle001");
		}
	}
	
	/// <summary>
	/// Recurses depth-first, so every object in the hierarchy gets the layer.
	/// </summary>
	void ChangeLayerInChildren(GameObject gameObj, int layer)
	{
		gameObj.layer = layer;
		foreach(Transform t in gameObj.transform)
		{
			ChangeLayerInChildren(t.gameObject, layer);
		}
	}
	
	/// <summary>
	/// Finds a Catenary anywhere under the avatar's parent and destroys that catenary's parent,
	/// which is the BobberAndLine group built by CreateBobberAndLine.
	/// </summary>
	public void DestroyBobberAndLine(GameObject go)
	{
		Catenary catenary = go.transform.parent.GetComponentInChildren<Catenary>();
		if(catenary != null)
		{
			UnityEngine.Object.Destroy(catenary.gameObject.transform.parent.gameObject);
		}
	}

    /// <summary>
    /// itemData is path|time, with the time as a DateTime binary value. The remaining seconds are
    /// time minus timeAdjustment minus now, rounded and floored at zero: 90.4 seconds ahead gives
    /// 90, a past time gives 0. The path is appended to the asset delivery URL.
    /// </summary>
    private void RestoreTransferableItem(GSFOID playerItemId, GSFOID playerId, string itemData)
    {
        string[] split = itemData.Split('|');
        if(split.Length >= 2)
        {
            string path = split[0];
            DateTime time = DateTime.FromBinary(long.Parse(split[1]));
            TimeSpan distance = time - ConsumableItemsManager.Instance.timeAdjustment - DateTime.UtcNow;
            int timeRemaining = (int)Math.Max(Math.Round(distance.TotalSeconds), 0);

            ConsumableItemsManager.Instance.AttachTransferableToPlayer(GameSettings.assetDeliveryURL + path, playerItemId, playerId, timeRemaining);
        }
    }

	#endregion
	#endregion

	/// <summary>
	/// A null message is logged but still queued; when Update's create loop dequeues it, the rest
	/// of that frame's Update is skipped.
	/// </summary>
	void CreateQueue(GSFAddPlayerNotify.GSFRequest msg)
	{
        if(msg == null)
        {
            UnityEngine.Debug.LogError("Trying to queue a null msg");
        }
		mCreateQueue.Enqueue(msg);
	}

	/// <summary>
	/// Per-frame pump in a fixed order: destroy one queued avatar, process one details struct,
	/// count down the load timeout, replay held actions, drain deferred adds, build interest-list
	/// adds, replay a parked change, and on every tenth frame rebin and show or hide avatars.
	/// </summary>
	public void Update()
	{
		createCount = 0;
		if(mGoToRemoveQueue.Count > 0)
		{
			GameObject dumpster = mGoToRemoveQueue.Dequeue();
			try
			{
				GameObject.Destroy(dumpster);
			}catch(Exception)
			{
				Debug.LogError(dumpster.name);
			}
			// Editing rights are rechecked after each destroy, as they are after entering a
			// building.
			CheckEditor();
		}

        if (mPlayerDetailsStructQueue.Count > 0)
        {
            GSFOtherPlayerDetails details = mPlayerDetailsStructQueue.Dequeue();
            ProcessPlayerDetailStruct(details);
        }
		
		// The timeout counts down by frame time; 10 seconds at 0.02 seconds per frame clears the
		// flag after 500 frames.
		if(mAvatarLoadTimeout > 0)
		{
			mAvatarLoadTimeout -= Time.deltaTime;
			if(mAvatarLoadTimeout <= 0)
			{
				mLoadingAvatar = false;
			}
		}
		
		// The whole held queue replays in one frame, in arrival order.
		if(mActionQueue.Count > 0 && !AWLoadingScreen.isActive)
		{
			GSFPlayerActionNotify.GSFRequest action = null;
			while(mActionQueue.Count > 0)
			{
				action = mActionQueue.Dequeue();
				SyncPlayerAction(action);
			}
		}

        if (PlayerController.Instance != null && PlayerController.Instance.gameObject != null && !mLoadingAvatar)
        {
            while (mCreateQueue.Count > 0)
            {
                GSFAddPlayerNotify.GSFRequest request = mCreateQueue.Dequeue();

                if (request == null)
                {
                    // A null request returns from Update, skipping every later step for this
                    // frame.
                    return;
                }

                if (SyncPlayerAddedQueued(request) == false)
                {
                    break;
                }
            }
        }

        // Interest-list adds are all built in one pass; the loading flag is checked only before
        // the loop, so several builds can start together.
        if (mAddPlayerQueue.Count > 0 && !mLoadingAvatar)
        {
			int createCount = 0;
            while (mAddPlayerQueue.Count > 0)
            {
                GSFAddPlayerNotify.GSFRequest request = mAddPlayerQueue.Dequeue();
                if (request == null)
                {
                    break;
                }

                // An add whose removal arrived while it was queued is dropped, and the mark is
                // consumed.
                if (mImmediateDestroy.Contains(request.pid.ToLong()))
                {
                    mImmediateDestroy.Remove(request.pid.ToLong());
                }
                else
                {
                    Vector3 pos = AffinityConversion.ToUnityVector3(request.pos);
                    Quaternion qth = AffinityConversion.ToUnityQuaterion(request.qth);
                    Quaternion secondQth = AffinityConversion.ToUnityQuaterion(request.secondQth);
                    CreateSyncPlayer(request.pid, pos, qth, secondQth, request.actionState, request.ver);
					createCount++;
                }
            }
        }

        // A parked change is replayed only once no build is loading, and ReCreateSyncPlayer still
        // skips it if that player's actions are blocked.
        if (mChangeRequest != null && !mLoadingAvatar)
        {
            ReCreateSyncPlayer(mChangeRequest.instanceId, mChangeRequest.ver);
            mChangeRequest = null;
        }
        
        // Visibility work runs on every tenth frame only.
        if(Time.frameCount % 10 == 0)
        {
            if (IgnoreSortLogic == true)
            {
                foreach(long oid in mPlayerCache.Keys)
                {
                    GameObject entry = GetSyncPlayer(oid);
                    if (entry == null)
                    {
                        continue;
                    }

                    SyncMoveController sm = entry.GetComponent<SyncMoveController>();
					if(sm == null)
					{
						continue;
					}
                    sm.EnableAnimation(false);
                    sm.Display(false);
                }
            }
            else
            {
                SortIntoBins();
                CalculateByBin();
            }
        }
    }

    /// <summary>
    /// True makes the periodic pass hide every cached avatar with animation off; false returns to
    /// camera-based sorting.
    /// </summary>
    public void DisableAnimation(bool ignore)
    {
        IgnoreSortLogic = ignore;
    }

    /// <summary>
    /// Applies the bins: avatars in In animate and are shown, those in Out are hidden with
    /// animation off. Gravity stays on in both cases, and each avatar needs a Rigidbody.
    /// </summary>
    public void CalculateByBin()
    {
        foreach(long oid in mPlayerBins[(short)PlayerBins.In])
        {
            GameObject entry = GetSyncPlayer(oid);
            if(entry == null)
            {
                continue;
            }

            SyncMoveController sm = entry.GetComponent<SyncMoveController>();
			if(sm == null)
			{
				continue;
			}
            sm.EnableAnimation(true);
            sm.Display(true);
			
			entry.GetComponent<Rigidbody>().useGravity = true;
        }

        foreach (long oid in mPlayerBins[(short)PlayerBins.Out])
        {
            GameObject entry = GetSyncPlayer(oid);
            if (entry == null)
            {
                continue;
            }

            SyncMoveController sm = entry.GetComponent<SyncMoveController>();
			if(sm == null)
			{
				continue;
			}
            sm.EnableAnimation(false);
            sm.Display(false);
            
			entry.GetComponent<Rigidbody>().useGravity = true;
        }
    }

    /// <summary>
    /// Rebuilds both bins from scratch from the cache, skipping destroyed entries.
    /// </summary>
    private void SortIntoBins()
    {
        mPlayerBins[(short)PlayerBins.In].Clear();
        mPlayerBins[(short)PlayerBins.Out].Clear();

        foreach (var data in mPlayerCache)
        {
            GameObject entry = data.Value;
            if (entry == null)
            {
                continue;
            }
            SortIntoBin(data.Key);
        }
    }

    /// <summary>
    /// An avatar is Out when it is missing or behind the active camera (negative viewport z), and
    /// In otherwise, including when no camera is active. In only means in front of the camera, not
    /// inside the view.
    /// </summary>
    private void SortIntoBin(long oid)
    {
        GameObject entry = GetSyncPlayer(oid);
        if (entry == null)
        {
            mPlayerBins[(short)PlayerBins.Out].Add(oid);
            return;
        }
        if (entry.transform == null)
        {
            mPlayerBins[(short)PlayerBins.Out].Add(oid);
            return;
        }
        Vector3 position = entry.transform.position;
        if(CameraManager.Instance.activeCamera != null)
        {
            if (CameraManager.Instance.activeCamera.WorldToViewportPoint(position).z < 0)
            {
                mPlayerBins[(short)PlayerBins.Out].Add(oid);
                return;
            }
        }

        mPlayerBins[(short)PlayerBins.In].Add(oid);
    }


    /// <summary>
    /// Walks from the script's transform up to the root and reports whether any name contains str
    /// as a substring.
    /// </summary>
    private bool IsScriptOnTaskItem(LDAnimation lda, string str)
    {
        for(Transform tr = lda.transform; tr != null; tr = tr.parent)
        {
            if(tr.name.Contains(str))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Sets whether building edit mode is active. It is always off outside mazes, outdoor mazes and
    /// the intro home mode. Inside them it is on unless a loaded player home belongs to someone
    /// else, and a maze owned by the local player turns it back on.
    /// </summary>
    public void CheckEditor()
    {
        if (BuilderOptions.Instance == null)
        {
            return;
        }
        bool isEditor = true;
        if (BuilderOptions.Instance.isInMaze || BuilderOptions.Instance.isInOutdoorMaze || BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro)
        {
            bool isOwner = true;
            if (ZoneManager.Instance.playerHome != null)
            {
                if (ZoneManager.Instance.yardPlayerId != ClientManager.Instance.player.oid || ZoneManager.Instance.yardPlayerId == null)
                {
                    isOwner = false;
                }
            }
            if (MazeManager.Instance != null && ClientManager.Instance.player != null && MazeManager.Instance.playerId == ClientManager.Instance.player.oid)
            {
                isOwner = true;
            }

            if (!isOwner)
            {
                isEditor = false;
            }
            BuilderOptions.Instance.editingIsActive = isEditor;
        }
        else
        {
            BuilderOptions.Instance.editingIsActive = false;
        }
    }
    /// <summary>
    /// Passed boxed as the object parameter through DelayAndExecute and DownloadManager, then
    /// unboxed in CreateBobberAndLine.
    /// </summary>
    private struct FishingParam
    {
        public GameObject go;
        public Vector3 pos;
    }
}
