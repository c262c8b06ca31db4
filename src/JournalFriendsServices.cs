/*
 * Builds the journal's friend list by chaining asynchronous steps: a friend-list update event, the
 * blocked-player service, the NPC relationship and NPC services, then one localized-data download
 * per NPC. Each handler starts the next step, and MergeLists joins players and NPCs into
 * mFriendsDO before the callback stored by GetFriendList runs. Results are cached in per-OID
 * dictionaries (NPC details and relationships, friend avatars and snapshots) that outlive a single
 * refresh and are reused by later merges. The chain only moves past GetFriendList once
 * FriendListUpdateHandler runs, so AddFriendsListener must be active for the callback to be
 * reached.
 */
using UnityEngine;
using System.Collections.Generic;

internal class JournalFriendsServices : IJournalServices
{
	/// <summary>
	/// Single shared instance; the constructor is private, so every caller shares the caches below.
	/// </summary>
	readonly public static JournalFriendsServices Instance = new JournalFriendsServices();
	public int Page { get; set; }

	JournalFriendsDO mFriendsDO = new JournalFriendsDO();
	IJournalServices.JournalFriendsSvcResponse mSvcCallback;
	List<JournalFriendsDO.Friend> mAllFriends = new List<JournalFriendsDO.Friend>();
	List<GSFPlayerFriend> mActiveFriends = new List<GSFPlayerFriend>();
	List<GSFPlayerFriend> mBlockedFriends = new List<GSFPlayerFriend>();
	List<GSFNPC> mNpcFriends = new List<GSFNPC>();
	/// <summary>
	/// mNpcDetailsCounter counts detail downloads still expected, and the merge runs when it
	/// reaches zero; mNpcCount holds the relationship count from the last reply and decides whether
	/// NPC data is fetched again.
	/// </summary>
	int mNpcDetailsCounter;
	int mNpcCount;
	Dictionary<GSFOID, string> mNpcNames = new Dictionary<GSFOID, string>();
	Dictionary<GSFOID, string> mNpcDesctiptions = new Dictionary<GSFOID, string>();
	Dictionary<GSFOID, string> mNpcSkills = new Dictionary<GSFOID, string>();
	Dictionary<GSFOID, GSFPlayerAvatar> mFriendMainAvatars = new Dictionary<GSFOID, GSFPlayerAvatar>();
	Dictionary<GSFOID, List<GSFPlayerAvatar>> mFriendAvatarLists = new Dictionary<GSFOID, List<GSFPlayerAvatar>>();
	Dictionary<GSFOID, Texture2D> mFriendSnapshots = new Dictionary<GSFOID, Texture2D>();
	/// <summary>
	/// Friend count from the last update event; the active list is replaced only when this count
	/// changes.
	/// </summary>
	int mFriendCount;
	IJournalServices.JournalFriendAvatarsSvcResponse mFriendAvatarsCallback;
	object mFriendAvatarsCallData;
	/// <summary>
	/// Relationship data per NPC OID; entries are added once and later refreshed in place by
	/// UpdateNpcRelationshipPoints.
	/// </summary>
	Dictionary<GSFOID, GSFNpcRelationship> mNpcRelantionships = new Dictionary<GSFOID, GSFNpcRelationship>();

	JournalFriendsServices() {}
		
	#region Public methods
	public void GetFriendList(IJournalServices.JournalFriendsSvcResponse pCallback)
	{
		// The stored callback runs from SaveAndCallback at the end of the chain, not from this
		// method.
		mAllFriends.Clear();
		mBlockedFriends.Clear();
		mSvcCallback = pCallback;
		GetActiveFriendList();
	}
	void GetActiveFriendList()
	{
		FriendManager.Instance.GetActiveFriendList();
	}
	public void AddFriendsListener()
	{
		NotificationService<List<GSFPlayerFriend>>.AddListener("FriendListUpdateEvent", FriendListUpdateHandler);
	}
	public void RemoveFriendsListener()
	{
		NotificationService<List<GSFPlayerFriend>>.RemoveListener("FriendListUpdateEvent", FriendListUpdateHandler);
	}
	void FriendListUpdateHandler(List<GSFPlayerFriend> pFriendList)
	{
		// The list is copied only when its size differs from the last one, so an update with the
		// same count but different members keeps the old list. Blocked players are fetched on
		// every update either way.
		if (pFriendList.Count != mFriendCount)
		{
			mActiveFriends.Clear();
			mActiveFriends.AddRange(pFriendList);
			mFriendCount = pFriendList.Count;
		}
		GetBlockedPlayers();
	}
	public void GetActiveFriendAvatars(GSFOID friendPlayerId, IJournalServices.JournalFriendAvatarsSvcResponse callback, object callData)
	{
		// Only one pending request is tracked: a second call before the reply replaces the
		// callback and call data, and both replies then report to the latest caller.
		mFriendAvatarsCallback = callback;
		mFriendAvatarsCallData = callData;
		UserServiceCall(ServiceEvent.GET_FRIEND_AVATARS,
				new GSFGetFriendAvatarsSvc.GSFRequest(friendPlayerId),
				GetFriendAvatarsHandler,
				ErrorHandler
			);
	}

	#endregion

	#region Private methods
	void GetBlockedPlayers()
	{
		UserServiceCall(ServiceEvent.GET_BLOCKED_PLAYERS,
	        new GSFGetBlockedPlayersSvc.GSFRequest(1, 20),
	        GetBlockedPlayersHandler,
	        ErrorHandler
	        );
	}
	void GetBlockedPlayersHandler(GSFSession pSession, GSFResponseMessage pResponse, GSFRequestMessage pRequest, params object[] viewContext)
	{
		GSFGetBlockedPlayersSvc.GSFResponse response = (GSFGetBlockedPlayersSvc.GSFResponse)pResponse.Body;
		mBlockedFriends.Clear();
		// From here mBlockedFriends refers to the response's own list.
		mBlockedFriends = response.blockedPlayers;
		GetNpcFriends();
	}
	void GetNpcFriends()
	{
		UserServiceCall(ServiceEvent.GET_NPC_RELATIONSHIPS,
				new GSFGetNpcRelationshipsSvc.GSFRequest(null), GetNpcRelationshipsHandler, ErrorHandler
			);
	}
	void UpdateNpcRelationshipPoints()
	{
		// Copies level, points and bounds from NPCManager into cached relationships; NPCs the
		// manager knows but the cache lacks are ignored.
		foreach (KeyValuePair<GSFOID, NPCManager.NPCRelationship> kvp in NPCManager.Instance.listRelationships)
		{
			if (mNpcRelantionships.ContainsKey(kvp.Key))
			{
				mNpcRelantionships[kvp.Key].level = (short)kvp.Value.level;
				mNpcRelantionships[kvp.Key].points = kvp.Value.points;
				mNpcRelantionships[kvp.Key].minPoints = kvp.Value.min;
				mNpcRelantionships[kvp.Key].maxPoints = kvp.Value.max;
			}
		}
	}
	void GetNpcRelationshipsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetNpcRelationshipsSvc.GSFResponse resp = (GSFGetNpcRelationshipsSvc.GSFResponse)response.Body;
		
		// NPC data is requested only when the relationship count changes. Example: a first reply
		// with 4 relationships sets mNpcCount to 4 and fetches those 4 NPCs; a later reply with 4
		// skips the fetch and merges with the NPC list and details already cached.
		if (mNpcCount != resp.relationships.Count)
		{
			mNpcCount = resp.relationships.Count;
			List<GSFOID> listNpcOid = new List<GSFOID>();
	
			foreach (GSFNpcRelationship curNpcFriend in resp.relationships)
			{
				listNpcOid.Add (curNpcFriend.npcID);
	
				// A relationship already cached for an NPC is kept, not replaced by the new
				// reply's object.
				if (!mNpcRelantionships.ContainsKey(curNpcFriend.npcID))
				{
					mNpcRelantionships.Add(curNpcFriend.npcID, curNpcFriend);
				}
			}
			UserServiceCall(ServiceEvent.GET_NPCS,
					new GSFGetNpcsSvc.GSFRequest(listNpcOid, true),
					GetNpcFriendsHandler,
					ErrorHandler
				);
		}
		else
		{
			UpdateNpcRelationshipPoints();
			MergeLists();
		}
	}

	void MergeNpcRelantionships()
	{
		NPCManager.NPCRelationship mgrRelationship = null;

		foreach (JournalFriendsDO.Friend curFriend in mAllFriends)
		{
			// Points come from NPCManager when it has the NPC, otherwise from the cached server
			// relationship.
			if (curFriend.gsfNpc != null && curFriend.isNPC && mNpcRelantionships.ContainsKey(curFriend.gsfNpc.oid))
			{
				if (NPCManager.Instance.listRelationships.TryGetValue(curFriend.gsfNpc.oid, out mgrRelationship))
				{
					curFriend.relationshipPts = mgrRelationship.points;
					curFriend.relationshipMinPts = mgrRelationship.min;
					curFriend.relationshipMaxPts = mgrRelationship.max;
				}
				else
				{
					GSFNpcRelationship gsfRelationship = mNpcRelantionships[curFriend.gsfNpc.oid];
					curFriend.relationshipPts = gsfRelationship.points;
					curFriend.relationshipMinPts = gsfRelationship.minPoints;
					curFriend.relationshipMaxPts = gsfRelationship.maxPoints;
				}
			}
		}

	}

	void GetNpcFriendsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetNpcsSvc.GSFResponse resp = (GSFGetNpcsSvc.GSFResponse)response.Body;
		mNpcFriends.Clear();

		foreach (GSFNPC curNPC in resp.npcs)
		{
			// NPCs in NPCManager.HardCodedZoneId are left out of the journal.
			if (curNPC.zoneId != NPCManager.HardCodedZoneId)
			{
				mNpcFriends.Add(curNPC);
			}
		}
		// The counter is set before any download starts so that OnNpcDetailsLoaded merges only
		// after the last reply. If every NPC is filtered out, no download starts and MergeLists is
		// called from here.
		mNpcDetailsCounter = mNpcFriends.Count;
		if (mNpcDetailsCounter <= 0)
		{
			MergeLists();
		}
		foreach (GSFNPC curNpc in mNpcFriends)
		{
			GetNpcDetails(curNpc);
		}
	}
	void MergeLists()
	{
		// Order of the merged list: active friends, then blocked players, then NPCs. Every Friend
		// object is new, so avatars and relationship points are set again by the two merges below.
		mAllFriends.Clear();
		List<GSFPlayerFriend> allFriends = new List<GSFPlayerFriend>(mActiveFriends.Count + mBlockedFriends.Count);
		allFriends.AddRange(mActiveFriends);
		allFriends.AddRange(mBlockedFriends);
		foreach (GSFPlayerFriend curFriend in allFriends)
		{
			JournalFriendsDO.Friend friend    = new JournalFriendsDO.Friend();
			friend.oid        = curFriend.oid;
			friend.gsfFriend  = curFriend;
			friend.name       = curFriend.friendName;
			friend.isOnline   = FriendManager.Instance.IsOnLine(curFriend.friendPlayerId);
			friend.isNPC      = false;
			mAllFriends.Add(friend);
		}

		foreach (GSFNPC curFriend in mNpcFriends)
		{
			JournalFriendsDO.Friend friend    = new JournalFriendsDO.Friend();
			friend.oid        = curFriend.oid;
			friend.gsfNpc     = curFriend;
			// NPCs are always shown as online; name, description and skill stay unset when no
			// detail download stored them.
			friend.isOnline   = true;
			friend.isNPC      = true;
			if (mNpcNames.ContainsKey(curFriend.oid))
			{
				friend.name   = mNpcNames[curFriend.oid];
			}
			if (mNpcDesctiptions.ContainsKey(curFriend.oid))
			{
				friend.description = mNpcDesctiptions[curFriend.oid];
			}
			if (mNpcSkills.ContainsKey(curFriend.oid))
			{
				friend.skill = mNpcSkills[curFriend.oid];
			}
			mAllFriends.Add(friend);
		}
		// Avatars and relationship points are both merged before the callback sees the list.
		MergeFriendsAvatars();
		MergeNpcRelantionships();
		SaveAndCallback();
	}
	void MergeFriendsAvatars()
	{
		foreach (JournalFriendsDO.Friend curFriend in mAllFriends)
		{
			if ((curFriend.gsfFriend != null) && (!curFriend.isNPC))
			{
				// Avatars are looked up by friendPlayerId, matching the playerID key
				// SetFriendAvatars stores them under.
				GSFOID friendId = curFriend.gsfFriend.friendPlayerId;
				if (mFriendMainAvatars.ContainsKey(friendId))
				{
					curFriend.mainAvatar = mFriendMainAvatars[friendId];
				}
				if (mFriendAvatarLists.ContainsKey(friendId))
				{
					curFriend.allAvatars = mFriendAvatarLists[friendId];
				}
			}
		}
	}
	void SaveAndCallback()
	{
		if (mFriendsDO == null)
			return;
		
		// The callback receives the same mFriendsDO object on every refresh, and its friendList is
		// the live mAllFriends list.
		mFriendsDO.friendList  = mAllFriends;
		mFriendsDO.friendCount = mAllFriends.Count;
		if (mSvcCallback != null)
		{
			mSvcCallback(mFriendsDO);
		}
	}
	/// <summary>
	/// Skips empty asset lists. When no "Localized_Data" is found, no download starts, so the
	/// counter is decremented here for this NPC.
	/// </summary>
	void GetNpcDetails(GSFNPC pNpc)
	{
		foreach (KeyValuePair<string, List<GSFAsset>> kvp in pNpc.assetMap)
		{
			if (kvp.Value.Count <= 0)
				continue;

			if (kvp.Key == "Localized_Data" && kvp.Value.Count > 0)
			{
				GSFAsset a = kvp.Value[0];
				DownloadManager.LoadAsset(a, OnNpcDetailsLoaded, typeof(TreeNode), pNpc, true, false);
				return;
			}
		}
		mNpcDetailsCounter --;
		if (mNpcDetailsCounter <= 0)
		{
			MergeLists();
		}
	}
	public void GetNpcSnapshot(GSFNPC pNpc, UIPicture pNpcImage)
	{
		// Loads the first image whose name contains "journalicon", ignoring case. Empty asset
		// lists are skipped.
		foreach (KeyValuePair<string, List<GSFAsset>> kvp in pNpc.assetMap)
		{
			if (kvp.Value.Count <= 0)
				continue;
	
			if (kvp.Key == "Images")
			{
				foreach (GSFAsset map in kvp.Value)
				{
					if (map.resName.ToLower().Contains("journalicon"))
					{
						DownloadManager.LoadAsset(map, OnNpcSnapshotLoaded, typeof(Texture2D), pNpcImage, false, false, JournalManager.Instance.JournalOID, null);
						return;
					}
				}
			}
		}
	}
	void OnNpcSnapshotLoaded(string pPath, object pTexture, object pNpcImage)
	{
		// Expects the call data to be the UIPicture passed by GetNpcSnapshot.
		UIPicture npcImage = pNpcImage as UIPicture;
		npcImage.texture   = pTexture as Texture2D;
	}
	void OnNpcDetailsLoaded(string pPath, object pTreeNode, object pNpc)
	{
		// Decremented before the null check, so a reply without an NPC still counts toward
		// starting the merge.
		mNpcDetailsCounter --;
		GSFNPC  npc = pNpc as GSFNPC;
		if (npc == null)
			return;

		string name = string.Empty;
		string desc = string.Empty;
		string skill = string.Empty;
		// Only children tagged Name, Description or Skill are read; a later child with the same
		// tag overwrites an earlier one.
		foreach (TreeNode curNode in (pTreeNode as TreeNode).children)
		{
			if (curNode.tag == "Name")
			{
				name = curNode.value.ToString();
			}
			else if (curNode.tag == "Description")
			{
				desc = curNode.value.ToString();
			}
			else if (curNode.tag == "Skill")
			{
				skill = curNode.value.ToString();
			}
		}
		// Details are cached only the first time for an NPC, and only when all three values are
		// non-empty; otherwise the NPC keeps what was stored before, or nothing.
		if (!mNpcNames.ContainsKey(npc.oid) && !mNpcDesctiptions.ContainsKey(npc.oid) )
		{
			if (!mNpcSkills.ContainsKey(npc.oid))
			{
				if (name != string.Empty && desc != string.Empty && skill != string.Empty)
				{
					mNpcNames.Add(npc.oid, name);
					mNpcDesctiptions.Add(npc.oid, desc);
					mNpcSkills.Add(npc.oid, skill);
				}
			}
		}
		// The merge runs after the last outstanding download: with three NPCs the counter goes 3,
		// 2, 1, 0 and only the third reply merges.
		if (mNpcDetailsCounter <= 0)
		{
			MergeLists();
		}
	}
	void GetFriendAvatarsHandler(GSFSession pSession, GSFResponseMessage pResponse, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetFriendAvatarsSvc.GSFResponse resp = (GSFGetFriendAvatarsSvc.GSFResponse)pResponse.Body;
		// Re-merging lets entries already in the list pick up the new main avatar without a full
		// refresh.
		SetFriendAvatars(resp.avatars, resp.activeAvatarId);
		MergeFriendsAvatars();
		if (mFriendAvatarsCallback != null)
		{
			mFriendAvatarsCallback(mFriendAvatarsCallData);
		}
	}
	void SetFriendAvatars(List<GSFPlayerAvatar> pAvatars, GSFOID activeOid)
	{
		// An empty list changes nothing, so the cached avatars for that friend stay as they were.
		if (pAvatars.Count <= 0)
			return;

		int activeIndex = -1;
		// Finds the first avatar whose oid equals activeOid. Example: with three avatars and the
		// active one at index 2, index 2 becomes the main avatar; if none matches, a warning is
		// logged and index 0 is used.
		for (int i = 0; (i < pAvatars.Count) && (activeIndex < 0); i++)
		{
			if (pAvatars[i].oid == activeOid)
			{
				activeIndex = i; 
			}
		}
		if (activeIndex < 0)
		{
			Debug.LogWarning("Active avatar for " + pAvatars[0].playerID + " not found");
			activeIndex = 0;
		}
		GSFPlayerAvatar avatar = pAvatars[activeIndex];
		// Both caches are keyed by the chosen avatar's playerID, and the list stored is the
		// reply's own list.
		GSFOID avatarId = avatar.playerID;
		if (!mFriendMainAvatars.ContainsKey(avatarId))
		{
			mFriendMainAvatars.Add(avatar.playerID, avatar);
		}
		else
		{
			mFriendMainAvatars[avatar.playerID] = avatar;	
		}
		if (!mFriendAvatarLists.ContainsKey(avatarId))
		{
			mFriendAvatarLists.Add(avatar.playerID, pAvatars);
		}
		else
		{
			mFriendAvatarLists[avatar.playerID] = pAvatars;
		}
	}
	public GSFPlayerAvatar GetFriendMainAvatar(GSFOID pFriendId)
	{
		if (mFriendMainAvatars.ContainsKey(pFriendId))
		{
			return mFriendMainAvatars[pFriendId];
		}
		return null;
	}
	public List<GSFPlayerAvatar> GetFriendAvatarList(GSFOID pFriendId)
	{
		if (mFriendAvatarLists.ContainsKey(pFriendId))
		{
			return mFriendAvatarLists[pFriendId];
		}
		return null;
	}
	public void AddAvatarSnapshot(GSFOID pFriendAvatarId, Texture2D pTex)
	{
		if (!mFriendSnapshots.ContainsKey(pFriendAvatarId))
		{
			mFriendSnapshots.Add(pFriendAvatarId, pTex);
		}
		else
		{
			mFriendSnapshots[pFriendAvatarId] = pTex;
		}
	}
	public Texture2D GetFriendAvatarSnapshot(GSFOID pFriendId)
	{
		if (mFriendSnapshots.ContainsKey(pFriendId))
		{
			return mFriendSnapshots[pFriendId];
		}
		return null;
	}
	public void SetSnapshotDirtyByPlayerId(GSFOID pPlayerId)
	{
		// For the first non-NPC entry with a main avatar whose player matches, removes snapshots
		// stored under the main avatar OID and under the friend OID.
		foreach (JournalFriendsDO.Friend curFriend in mAllFriends)
		{
			if ((curFriend.gsfFriend != null) && (curFriend.mainAvatar != null) && (!curFriend.isNPC) 
				&& (curFriend.gsfFriend.friendPlayerId == pPlayerId))
			{
				if (mFriendSnapshots.ContainsKey(curFriend.mainAvatar.oid))
				{
					mFriendSnapshots.Remove(curFriend.mainAvatar.oid);
				}
				if (mFriendSnapshots.ContainsKey(curFriend.oid))
				{
					mFriendSnapshots.Remove(curFriend.oid);
				}
				break;
			}
		}
	}
	#endregion

	#region Cleanup
	public void ClearTextures()
	{
		// Each cached texture is destroyed before the dictionary is emptied.
		foreach (KeyValuePair<GSFOID, Texture2D> kvp in mFriendSnapshots)
		{
			Object.Destroy(kvp.Value);
		}
		mFriendSnapshots.Clear();
	}
	public void ClearAll()
	{
		// After this reset mNpcCount is zero, so a refresh that returns any relationships fetches
		// NPC data again; cached relationships in mNpcRelantionships are kept.
		mFriendsDO.Clear();
		mAllFriends.Clear();
		mNpcFriends.Clear();
		mActiveFriends.Clear();
		mBlockedFriends.Clear();
		mNpcDesctiptions.Clear();
		mNpcFriends.Clear();
		mNpcNames.Clear();
		mNpcSkills.Clear();
		ClearTextures();
		mFriendAvatarLists.Clear();
		mFriendMainAvatars.Clear();
		mFriendCount     = 0;
		mNpcCount        = 0;
		mNpcDetailsCounter = 0;
	}
	#endregion
}
