/*
 * Keeps the calling player's collections, which are quests under the "Activity.Collection"
 * hierarchy, in a dictionary keyed by quest template id, and drives their life cycle on the
 * server. Start fetches the player's missions, records their states and starts any that are still
 * available or accepted. It then asks for unlocked templates that have no player mission yet, and
 * creates and starts those; once every pending start has answered, the player missions are fetched
 * again. Each collection's JSON asset fills in its name, description and achievement name
 * asynchronously. UI code reads collected items and redeems collections through one-at-a-time
 * callbacks, and a quest-completed notification marks a collection completed and shows the
 * completion UI.
 */
using System.Collections.Generic;
using UnityEngine;

public class CollectionsManager : BaseCommunicationManager {
	public static readonly CollectionsManager Instance = new CollectionsManager();

	// memory for the calling client
	public Dictionary <GSFOID, Collection> collections {
		get { return mCollections; }
    }

	public delegate void CollectedItemCallback();
	public delegate void CompletionCallback(GSFQuestAwardElement award);

	/// <summary>
	/// One entry per collection template: collectionQuest is always set, while
	/// collectionPlayerQuest stays null until a player mission in STARTED or COMPLETED state (or
	/// any state for a first-seen mission) is attached. completed means finished but not yet
	/// redeemed; redeemed is set for CLOSED missions or after a successful redemption.
	/// </summary>
	public class Collection {
		public GSFPlayerQuest collectionPlayerQuest = null;
		public GSFQuest collectionQuest = null;
		/// <summary>
		/// Sort rank taken from the category name: Bronze 1, Silver 2, Gold 3, any other name 0.
		/// </summary>
		public int ordinal = 0;
		public bool completed = false;
		public bool redeemed = false;
		/// <summary>
		/// Set for templates found without a player mission; cleared as soon as creation of that
		/// mission is requested.
		/// </summary>
		public bool isNew = false;
		public bool jsonLoaded = false;
		public bool dataLoaded = false;
		public string steamAchievementName = string.Empty;
		public string category = string.Empty;
		public string name = string.Empty;
		public string description = string.Empty;
		public List <RulePropertyParser.RuledAsset> items = new List <RulePropertyParser.RuledAsset>();
		public List <RulePropertyParser.RuledAsset> awards = new List <RulePropertyParser.RuledAsset>();
		/// <summary>
		/// Rebuilt from scratch on every GetCollectedItems pass.
		/// </summary>
		public List <GSFOID> collectedItems = new List <GSFOID>();

		public int itemsCount {
			get { return items.Count; }
		}

		public int collectedItemsCount {
			get { return collectedItems.Count; }
		}
	}

	private List <string> mHierarchy = new List <string>() { "Activity.Collection" };
	/// <summary>
	/// Counts mission create/start requests still waiting for a reply; when it drops back to zero,
	/// the player missions are refetched.
	/// </summary>
	private int mStartCounter = 0;
	/// <summary>
	/// Template oids in the same order as the player quest ids sent in the last collected-items
	/// request; response entries are matched to them by position.
	/// </summary>
	private List <GSFOID> mCollectionIds = new List <GSFOID>();
	private Dictionary <GSFOID, Collection> mCollections = new Dictionary <GSFOID, Collection>();
	/// <summary>
	/// The two callback fields are single slots: non-null means a request of that kind is in
	/// flight, and the slot is emptied after the callback fires.
	/// </summary>
	private CollectedItemCallback mCollectedItemCallback = null;
	private CompletionCallback mCompletionCallback = null;
	/// <summary>
	/// Template oid of the collection being redeemed, read back when the completion reply arrives.
	/// </summary>
	private GSFOID mCompletionOid = null;

	/// <summary>
	/// The counter is reset before the first fetch so leftover counts from an earlier session
	/// cannot delay the refetch.
	/// </summary>
	public void Start() {
		mStartCounter = 0;
		GetPlayerCollections();

		NotificationService <Notification>.AddListener(NotificationTypes.QuestCompleted.ToString(), CompletionNotificationsHandler);
	}

	/// <summary>
	/// Drops all cached collections, so callers must call Start again before reading them.
	/// </summary>
	public void Stop() {
		mCollections.Clear();

		NotificationService <Notification>.RemoveListener(NotificationTypes.QuestCompleted.ToString(), CompletionNotificationsHandler);
	}

	/// <summary>
	/// Only completed or redeemed collections are resolved locally; every other collection with a
	/// player quest is queried in one batch. If a query is already running, the new callback is
	/// called at once with the current data and is not queued.
	/// </summary>
	public void GetCollectedItems(CollectedItemCallback collectedItemCallback) {
		if (collectedItemCallback != null && mCollectedItemCallback == null) {
			mCollectedItemCallback = collectedItemCallback;

			List <GSFOID> collectionPlayerQuestIds = new List <GSFOID>();
			mCollectionIds.Clear();
			foreach (Collection collection in mCollections.Values) {
				if (collection.collectionPlayerQuest != null && collection.collectionQuest != null) {
					collection.collectedItems.Clear();
					// A finished collection counts every item as collected, with no server call.
					if (collection.completed || collection.redeemed) {
						foreach (RulePropertyParser.RuledAsset item in collection.items) {
							collection.collectedItems.Add(item.oid);
						}
					} else {
						collectionPlayerQuestIds.Add(collection.collectionPlayerQuest.oid);
						mCollectionIds.Add(collection.collectionQuest.oid);
					}
				}
			}

			// When nothing needs a server call, the callback fires synchronously and the slot is
			// freed.
			if (collectionPlayerQuestIds.Count > 0) {
				QuestManager.Instance.GetRuleInstanceInfoList(collectionPlayerQuestIds, true, CollectedItemsHandler, CollectedItemsErrorHandler);
			} else {
				mCollectedItemCallback();
				mCollectedItemCallback = null;
			}
		} else if (collectedItemCallback != null) {
			collectedItemCallback();
		}
	}

	/// <summary>
	/// Redeems one collection; an unknown id or a redemption already in flight answers null at
	/// once. The collection must already have a player quest, because that quest's oid is what gets
	/// completed.
	/// </summary>
	public void CompleteCollection(GSFOID collectionId, CompletionCallback completionCallback) {
		if (completionCallback != null && mCompletionCallback == null) {
			if (mCollections.ContainsKey(collectionId)) {
				mCompletionCallback = completionCallback;
				mCompletionOid = collectionId;
				CompleteCollectionQuest(mCollections[collectionId].collectionPlayerQuest.oid);
			} else {
				completionCallback(null);
			}
		} else if (completionCallback != null) {
			completionCallback(null);
		}
	}

	/// <summary>
	/// Linear scan in dictionary order that returns the first key whose name matches, or null when
	/// none does; names are empty until the JSON has loaded.
	/// </summary>
	public GSFOID FindCollectionByName(string name) {
		foreach (KeyValuePair <GSFOID, Collection> kvp in mCollections) {
			if (kvp.Value.name == name) {
				return kvp.Key;
			}
		}
		return null;
	}

	/// <summary>
	/// Response entry i belongs to mCollectionIds[i]: with player quests [P1, P2] sent for
	/// templates [Q1, Q2], the items in properties[1] are added to Q2's collection. Ids with no
	/// cached collection are skipped.
	/// </summary>
	private void CollectedItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		GSFGetRuleInstanceInfoListSvc.GSFResponse _Response = (GSFGetRuleInstanceInfoListSvc.GSFResponse) response.Body;
		for (int i = 0; i < _Response.properties.Count; i ++) {
			List <RulePropertyParser.RuledAsset> items = RulePropertyParser.GetItems(_Response.properties[i], mCollectionIds[i], true);
			Collection collection = null;
			mCollections.TryGetValue(mCollectionIds[i], out collection);
			if (collection != null) {
				foreach (RulePropertyParser.RuledAsset item in items) {
					collection.collectedItems.Add(item.oid);
				}
			}
		}

		if (mCollectedItemCallback != null) {
			mCollectedItemCallback();
			mCollectedItemCallback = null;
		}
	}

	/// <summary>
	/// The callback still fires on error, so the UI is never left waiting; the affected collections
	/// keep the empty lists made at the start of the pass.
	/// </summary>
	private void CollectedItemsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext) {
		ErrorHandler(session, error, request);

		if (mCollectedItemCallback != null) {
			mCollectedItemCallback();
			mCollectedItemCallback = null;
		}
	}

	/// <summary>
	/// Matches the notification's object id against player quest oids and stops at the first match.
	/// NotifySteam is called with isFresh false, so no Facebook post is made here.
	/// </summary>
	private void CompletionNotificationsHandler(Notification notification) {
		foreach (Collection collection in mCollections.Values) {
			if (collection.collectionPlayerQuest != null && collection.collectionPlayerQuest.oid == notification.objectId) {
				collection.completed = true;
				NotifySteam(collection, false);

				USCollectionCompletionUI cui = new USCollectionCompletionUI();
				cui.Load(collection);
				break;
			}
		}
	}

	private void GetPlayerCollections() {
		UserServiceCall(GSFUserMessageTypes.GET_PLAYER_MISSIONS, new GSFGetPlayerMissionsSvc.GSFRequest(200, 0, 0, mHierarchy), GetPlayerCollectionsResponseHandler, ErrorHandler);
	}

	private void GetPlayerCollectionsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		GSFGetPlayerMissionsSvc.GSFResponse _Response = (GSFGetPlayerMissionsSvc.GSFResponse) response.Body;
		// With no player missions there is nothing to record, but new templates must still be
		// checked.
		if (_Response.playerMissions == null || _Response.playerMissions.Count == 0) {
			CheckForNewCollections();
			return;
		}

		foreach (GSFPlayerQuest playerQuest in _Response.playerMissions) {
			// A collection already cached, for example one created as new earlier, takes a player
			// quest only when that quest is STARTED or COMPLETED; other states wait for a later
			// fetch.
			if (mCollections.ContainsKey(playerQuest.quest.oid)) {
				if (mCollections[playerQuest.quest.oid].collectionPlayerQuest == null) {
					if (playerQuest.questStateName == GSFQuestState.GSFValue.STARTED.ToString()
						|| playerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString()) {
						mCollections[playerQuest.quest.oid].collectionPlayerQuest = playerQuest;

						if (playerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString()) {
							mCollections[playerQuest.quest.oid].completed = true;
						}
					}
				} else if (mCollections[playerQuest.quest.oid].collectionPlayerQuest.oid != playerQuest.oid) {
					Debugger.LogError("Something is wrong on initializing collection (template id):" + playerQuest.quest);
				}
			} else {
				Collection collection = new Collection();
				collection.collectionQuest = playerQuest.quest;
				collection.collectionPlayerQuest = playerQuest;
				AddCollectionInfo(collection);

				// First-seen mission states: COMPLETED sets completed, CLOSED sets redeemed, and
				// AVAILABLE or ACCEPTED start the quest and add one pending start.
				if (playerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString()) {
					collection.completed = true;
				} else if (playerQuest.questStateName == GSFQuestState.GSFValue.CLOSED.ToString()) {
					collection.redeemed = true;
				} else if (playerQuest.questStateName == GSFQuestState.GSFValue.AVAILABLE.ToString()
					|| playerQuest.questStateName == GSFQuestState.GSFValue.ACCEPTED.ToString()) {
					mStartCounter ++;
					QuestManager.Instance.StartQuest(playerQuest.oid, null, null, null, StartCollectionQuestResponseHandler, CollectionErrorHandler);
				}
			}
		}

		// Runs after player missions are recorded, so templates that already have an entry are
		// skipped as not new.
		CheckForNewCollections();
	}

	private void CheckForNewCollections() {
		QuestManager.Instance.GetQuestsByHierarchy(mHierarchy, false, GetNewCollectionsResponseHandler);
	}

	private void GetNewCollectionsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		GSFGetCmsMissionsSvc.GSFResponse _Response = (GSFGetCmsMissionsSvc.GSFResponse) response.Body;
		if (_Response.missions == null || _Response.missions.Count == 0) {
			return;
		}

		foreach (GSFQuest quest in _Response.missions) {
			// Locked templates are logged and never created.
			if (quest.locked) {
				Debugger.LogWarning("Found locked collection " + quest.oid);
			} else if (!mCollections.ContainsKey(quest.oid)) {
				Collection collection = new Collection();
				collection.collectionQuest = quest;
				collection.isNew = true;
				AddCollectionInfo(collection);
			}
		}

		CreateNewCollections();
	}

	/// <summary>
	/// Starts an asynchronous load of the first "Treenode" asset, passing the collection as the
	/// parameter, then reads the category from the third rule component. For example, a third
	/// component of "Silver" gives ordinal 2. Items and awards are parsed from the same rule.
	/// </summary>
	private void AddCollectionInfo(Collection collection) {
		if (collection.collectionQuest.assetMap.ContainsKey("Treenode")) {
			List <GSFAsset> treenodes = collection.collectionQuest.assetMap["Treenode"];
				DownloadManager.LoadAsset(treenodes[0], OnCollectionJsonLoaded, typeof (TreeNode), collection);
		} else {
			Debugger.LogWarning("Missing JSON file for collection " + collection.collectionQuest.oid);
		}

		if (collection.collectionQuest.ruleProperty != null) {
			if (collection.collectionQuest.ruleProperty.components.Count >= 3) {
				collection.category = collection.collectionQuest.ruleProperty.components[2];
				switch (collection.category) {
				case "Bronze":
					collection.ordinal = 1;
					break;
				case "Silver":
					collection.ordinal = 2;
					break;
				case "Gold":
					collection.ordinal = 3;
					break;
				}
			}

			collection.items = RulePropertyParser.GetItems(collection.collectionQuest.ruleProperty, collection.collectionQuest.oid);
			collection.awards = RulePropertyParser.GetAwards(collection.collectionQuest.ruleProperty, collection.collectionQuest.oid);
		} else {
			Debugger.LogWarning("Missing rule for collection " + collection.collectionQuest.oid);
		}

		// Adds the entry, or replaces the one stored under the same template oid.
		if (!mCollections.ContainsKey(collection.collectionQuest.oid)) {
			mCollections.Add(collection.collectionQuest.oid, collection);
		} else {
			mCollections[collection.collectionQuest.oid] = collection;
		}
	}

	/// <summary>
	/// Tags are lowercased, so "Mission_Title" also matches, and unknown tags are ignored;
	/// jsonLoaded is set only when the object is a TreeNode.
	/// </summary>
	private void OnCollectionJsonLoaded(string path, object obj, object param) {
		Collection collection = (CollectionsManager.Collection) param;
		if (obj == null || !(obj is TreeNode)) {
			Debugger.LogWarning("Bad JSON file for collection " + collection.collectionQuest.oid);
		} else {
			TreeNode json = (TreeNode) obj;
			foreach (TreeNode attributes in json.children) {
				string attribute = attributes.tag;
				attribute = attribute.ToLower();

				switch (attribute) {
				case "mission_title":
					collection.name = attributes.AsString();
					break;
				case "mission_description":
					collection.description = attributes.AsString();
					break;
				case "steam_name":
					collection.steamAchievementName = attributes.AsString();
					// The achievement name arrives only with the JSON, so Steam can be synced only
					// at this point.
					NotifySteam(collection, false);
					break;
				}
			}

			collection.jsonLoaded = true;
		}
	}

	private void CreateNewCollections() {
		foreach (Collection collection in mCollections.Values) {
			if (collection.isNew) {
				// The flag is cleared before the request so that a later pass does not create the
				// same mission twice; each request adds one pending start.
				collection.isNew = false;

				mStartCounter ++;
				StartCollection(collection);
			}
		}
	}

	private void StartCollection(Collection collection) {
		QuestManager.Instance.CreatePlayerMission(collection.collectionQuest.oid, CreateCollectionResponseHandler, CollectionErrorHandler);
	}

	/// <summary>
	/// A created mission is started immediately; that start's reply or error is what lowers the
	/// pending count. When the id is null, the count is not lowered.
	/// </summary>
	private void CreateCollectionResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
        GSFCreatePlayerMissionSvc.GSFResponse _Response = (GSFCreatePlayerMissionSvc.GSFResponse) response.Body;
		GSFOID playerQuestId = _Response.playerMissionID;
		if (playerQuestId != null) {
			QuestManager.Instance.StartQuest(playerQuestId, null, null, null, StartCollectionQuestResponseHandler, CollectionErrorHandler);
		} else {
			Debugger.LogWarning("Cannot start quest - player quest id is null");
		}
	}

	/// <summary>
	/// Example: one AVAILABLE mission and two new templates raise the count to 3. After the third
	/// reply it reaches 0, and the refetch attaches the now STARTED player quests to their cached
	/// entries.
	/// </summary>
	private void StartCollectionQuestResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		mStartCounter --;
		if (mStartCounter == 0) {
			GetPlayerCollections();
		}
	}

	/// <summary>
	/// An error counts as a reply, so one failure does not keep the count above zero forever.
	/// </summary>
	private void CollectionErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext) {
		ErrorHandler(session, error, request);

		StartCollectionQuestResponseHandler(null, null, null);
	}

	private void CompleteCollectionQuest(GSFOID playerQuestID) {
		QuestManager.Instance.CompleteQuest(playerQuestID, null, null, CollectionCompleteHandler, CollectionCompleteErrorHandler);
	}

	/// <summary>
	/// Moves the collection from completed to redeemed and passes only the first award, or null
	/// when there is none, to the waiting callback.
	/// </summary>
	private void CollectionCompleteHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		GSFCompleteQuestSvc.GSFResponse _Response = (GSFCompleteQuestSvc.GSFResponse) response.Body;
		if (mCollections.ContainsKey(mCompletionOid)) {
			Collection collection = mCollections[mCompletionOid];
			collection.completed = false;
			collection.redeemed = true;
			NotifySteam(mCollections[mCompletionOid], true);
			if (_Response.awardSet != null && _Response.awardSet.Count > 0) {
				NotifyCollectionCompletion(_Response.awardSet[0]);
			} else {
				NotifyCollectionCompletion(null);
			}
		} else {
			NotifyCollectionCompletion(null);
		}
	}

	private void CollectionCompleteErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext) {
		ErrorHandler(session, error, request);

		NotifyCollectionCompletion(null);
	}

	/// <summary>
	/// Clears the slot after the call so the next CompleteCollection is accepted.
	/// </summary>
	private void NotifyCollectionCompletion(GSFQuestAwardElement award) {
		if (mCompletionCallback != null) {
			mCompletionCallback(award);
			mCompletionCallback = null;
		}
	}

	/// <summary>
	/// With isFresh set on a Facebook host, the achievement name is posted to Open Graph. On a
	/// Steam host, the achievement is set when the cached player quest is CLOSED or COMPLETED and
	/// cleared otherwise. Nothing happens while the name is empty.
	/// </summary>
	private void NotifySteam(Collection collection, bool isFresh) {
		if (isFresh && !string.IsNullOrEmpty(collection.steamAchievementName) && GameSettings.host == Host.facebook) {
			FacebookAPI.postToOpenGraph(collection.steamAchievementName, false);
		}

		if (Steamworks.activeInstance != null && !string.IsNullOrEmpty(collection.steamAchievementName)) {
			if (collection.collectionPlayerQuest != null && GameSettings.host == Host.steam) {
				if (collection.collectionPlayerQuest.questStateName == GSFQuestState.GSFValue.CLOSED.ToString()
					|| collection.collectionPlayerQuest.questStateName == GSFQuestState.GSFValue.COMPLETED.ToString()) {
					Steamworks.activeInstance.SetAchievement(collection.steamAchievementName);
				} else {
					Steamworks.activeInstance.ClearAchievement(collection.steamAchievementName);
				}
			}
		}
	}
}
