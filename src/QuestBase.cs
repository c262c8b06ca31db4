/*
 * Shared state for every quest kind: template and player-quest records, spawn data, and a
 * participants map keyed by player id. AddParticipant and RemoveParticipant keep that map current
 * and raise "QuestParticipantsChanged"; names of other players arrive later through
 * HandlePlayerDetails. Entries are never deleted, only flagged as left, so a returning player
 * reuses the same record. DetachQuestProp undoes the avatar changes a quest prop made.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

public abstract class QuestBase 
{
	public abstract QuestType			questType	{ get; }

	public GSFQuest									template;
	public GSFPlayerQuest							playerQuest;
	
	public bool										isLocation;
	public GSFOID									parentLocationId;
	public Dictionary<string, GSFOID>				subQuestMap;
	public TreeNode									jsonData;
	
	public Texture2D								icon;

	public Dictionary<GSFOID, QuestParticipant>		participants = new Dictionary<GSFOID, QuestParticipant>();

	public Dictionary<GSFOID, SpawnItemSet>			spawnPoints;
	public Dictionary<GSFOID, List<GSFSpawnedItem>>	spawnItems;
	public Dictionary<GSFOID, List<GSFSpawnedItem>>	itemsToSync;
	public Dictionary<GSFOID, GameObject>			itemAssets = new Dictionary<GSFOID, GameObject>();

	public GameObject								spawnedObjectRoot;
	public List<GameObject>							spawnedObjects;
	
	public GameObject								questProp;
	public GameObject								origDressItem;
	
	public string									revertAnimationSetName;

	public bool										spawned;
	public int 										gameLengthInMs;

	public List<GSFQuestAwardElement>				awardSet;

	
	protected QuestType								mQuestType;
	

	
	// Accessors ------------------------------------------------

	public GSFOID playerQuestId {
		get { return playerQuest != null ? playerQuest.oid : null; }
		// Setting an id when there is no playerQuest yet creates one bound to template, so the
		// getter then returns that id.
		set {
				if (playerQuest == null)
				{
					playerQuest = new GSFPlayerQuest();
					playerQuest.quest = template;
				}
				playerQuest.oid = value;
		}
	}
	
	
	/// <summary>
	/// Sums the quantity of matching items over every participant, including those flagged as left;
	/// for example, entries of 2 and 3 for the item give 5.
	/// </summary>
	public int GetTotalCollectAmount(GSFOID itemId)
	{
		int count = 0;
		foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in participants)
		{ 
			foreach (QuestParticipant.QuestItemCollectInfo item in kvp.Value.collectedItems)
			{
				if (item.templateId.Equals(itemId))
				{
					count += item.quantity;
				}
			}
		}
		return count;
	}

	// Methods ---------------------------------------------------
	
	public bool AddParticipant(GSFOID playerId)
	{
		if (playerId == null) return false;

		QuestParticipant participant;
		
		// A returning player keeps earlier collected items and only has playerLeft cleared.
		if (participants.ContainsKey(playerId))
		{
			participant = participants[playerId];
			participant.playerLeft = false;
		}
		else
		{
			participant = new QuestParticipant();
			participant.playerId = playerId;
			participants.Add(playerId, participant);
		}
		
		// The local player's name is known at once, so the notification fires here; for other
		// players it fires from HandlePlayerDetails once the cache answers.
		if (playerId == ClientManager.Instance.player.oid)
		{
			participant.playerName = ClientManager.Instance.player.playerName;
			NotificationService<QuestBase>.Notify("QuestParticipantsChanged", this);
		}
		else
		{
			PlayerInfoCache.Instance.GetPlayerDetails(playerId, HandlePlayerDetails);
		}
		return true;
	}

	public void RemoveParticipant(GSFOID playerId)
	{
		if ((playerId != null) && participants.ContainsKey(playerId))
		{
			// if they had frozen, thaw them
			if (participants[playerId].participantState == ParticipantState.Nixed)
			{
				if (playerId == ClientManager.Instance.player.oid)
				{
					UnfreezeAbility.UnFreezeSelf(false);
				}
				else
				{
					UnfreezeAbility.UnfreezePlayer(playerId); // attempt to unfreeze other
				}
			}

			// The entry stays in the map, which HandlePlayerDetails relies on when a late callback
			// looks it up by id.
			participants[playerId].playerLeft = true;
			NotificationService<QuestBase>.Notify("QuestParticipantsChanged", this);
		}
	}

	public void DetachQuestProp()
	{
		if (questProp != null)
		{
			// Removes the prop from its avatar slot category, dresses origDressItem back if it is
			// set, and broadcasts the removal.
			DressAvatarManager.Instance.RemoveDressedItem(questProp.GetComponent<AvatarSlot>().category, PlayerController.Instance.gameObject);
			if (origDressItem != null)
			{
				DressAvatarManager.Instance.DressUpItem(origDressItem, PlayerController.Instance.gameObject);
			}
			SyncManager.Instance.SyncActionNotify(null, null, null, "ItemRemove", questProp.name, null, null, true, true);

			// Re-equips the current action item, if there is one, and re-enables its action
			// states.
			GSFPlayerItem ppi = ActionItemManager.Instance.GetActionPlayerItem();

			if (ppi != null)
			{
				List<GSFPlayerItem> list = new List<GSFPlayerItem>();
				list.Add(ppi);
				DressAvatarManager.Instance.DressAttire(PlayerController.Instance.gameObject, list, false);
				NotificationService<bool>.Notify("Equip" + ppi.oid, true);
				ActionItemManager.Instance.EnableActionStates(true);
			}

			CharacterAnimations animations = PlayerController.Instance.gameObject.GetComponent<CharacterAnimations>();
			// The animation set is restored only when a revert name was recorded.
			if ((animations != null) && !string.IsNullOrEmpty(revertAnimationSetName))
			{
				animations.SwitchSet(revertAnimationSetName);
				animations.ResetIdleTime();
			}
		}
	}

	// -------------------------------------------------------------
	
	private void HandlePlayerDetails(GSFOID playerID, GSFOtherPlayerDetails details, params object[] parameters)
	{	
		QuestParticipant participant = participants[playerID];
		// Prefers worldName and falls back to playerName when worldName is empty.
		if ( string.IsNullOrEmpty(details.worldName) )
		{
			participant.playerName = details.playerName;
		}
		else
		{
			participant.playerName = details.worldName;
		}
		NotificationService<QuestBase>.Notify("QuestParticipantsChanged", this);
	}
}
