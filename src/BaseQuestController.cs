using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the quest controllers (mob quest, multiplayer quest, world event). QuestManager routes
/// every quest notification and service reply to the controller of the quest's type; the base
/// keeps the participants and their collected items up to date and lets each controller add its
/// own handling. Listeners may follow the local player's contributions (collected item counts).
/// </summary>
public abstract class BaseQuestController
{
	public delegate void ContributionHandler(GSFOID itemId, int quantity);

	protected QuestManager parent;

	private bool mEventHandlingEnabled = true;

	private event ContributionHandler mContributionHandlers;

	protected BaseQuestController(QuestManager parent)
	{
		this.parent = parent;
	}

	public abstract void CleanUp();
	public abstract QuestBase GetActiveQuest();
	public abstract void ClearActiveQuest();

	public virtual void SetActiveQuest(QuestBase quest)
	{
	}

	public virtual void EnableEventHandling(bool enable)
	{
		mEventHandlingEnabled = enable;
	}

	public virtual bool EventHandlingEnabled()
	{
		return mEventHandlingEnabled;
	}

	public virtual void SpawnQuestItems(QuestBase quest)
	{
	}

	public virtual void CompleteOffline(QuestBase quest)
	{
	}

	public virtual void OnLeftTaskArea(QuestBase quest)
	{
	}

	/// <summary>
	/// A quest item picked up in the world counts one of its kind.
	/// </summary>
	public virtual void CollectQuestItem(TaskItem taskItem)
	{
		CollectQuestItem(taskItem.quest, taskItem.itemId, 1);
	}

	public virtual void CollectQuestItem(QuestBase quest, string itemId, int quantity)
	{
	}

	public virtual void OnParticipantStateChanged(QuestBase quest, GSFOID playerId, ParticipantState state)
	{
	}

	/// <summary>
	/// Players in the quest instance, not counting those who left it.
	/// </summary>
	public virtual int GetPlayerCount(GSFOID playerQuestId)
	{
		QuestBase quest = parent.GetQuestByInstanceId(playerQuestId);
		if (quest == null || quest.participants == null)
		{
			return 0;
		}
		int count = 0;
		foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in quest.participants)
		{
			if (!kvp.Value.playerLeft)
			{
				count++;
			}
		}
		return count;
	}

	/// <summary>
	/// Logs what each participant has collected.
	/// </summary>
	public virtual void DebugQuestProgress(GSFOID playerQuestId)
	{
		QuestBase quest = parent.GetQuestByInstanceId(playerQuestId);
		if (quest == null || quest.participants == null)
		{
			Debugger.LogError("DebugQuestProgress: Couldn't find quest! " + playerQuestId);
			return;
		}
		foreach (KeyValuePair<GSFOID, QuestParticipant> kvp in quest.participants)
		{
			foreach (QuestParticipant.QuestItemCollectInfo item in kvp.Value.collectedItems)
			{
				Debugger.Log("Quest " + playerQuestId + " player " + kvp.Key + " item " + item.templateId + " x" + item.quantity);
			}
		}
	}

	// Notifications -------------------------------------------------------------------------

	public virtual void OnStartNotify(Notification notification)
	{
	}

	/// <summary>
	/// The joining player becomes a participant of the quest.
	/// </summary>
	public virtual void OnNewPlayerJoinedNotify(Notification notification)
	{
		QuestBase quest = parent.GetQuestByInstanceId(notification.objectId);
		if (quest != null)
		{
			quest.AddParticipant(notification.fromPlayerId);
		}
	}

	/// <summary>
	/// The leaving player stays a participant marked as left, so the items collected still count.
	/// </summary>
	public virtual void OnPlayerLeftNotify(Notification notification)
	{
		QuestBase quest = parent.GetQuestByInstanceId(notification.objectId);
		if (quest != null && notification.fromPlayerId != null)
		{
			quest.RemoveParticipant(notification.fromPlayerId);
		}
	}

	public virtual void OnMinPlayersToStartReachedNotify(Notification notification)
	{
	}

	public virtual void OnMinPlayersToStartNotReachedNotify(Notification notification)
	{
	}

	public virtual void OnMinPlayersToPlayReachedNotify(Notification notification)
	{
	}

	public virtual void OnMinPlayersToPlayNotReachedNotify(Notification notification)
	{
	}

	public virtual void OnCompleteNotify(Notification notification)
	{
	}

	public virtual void OnFailNotify(Notification notification)
	{
	}

	/// <summary>
	/// Records the collected item (objectId2, quantity) for the player who collected it (added as
	/// a participant if needed); the local player's new count goes to the contribution listeners.
	/// </summary>
	public virtual void OnQuestItemCollected(Notification notification)
	{
		QuestBase quest = parent.GetQuestByInstanceId(notification.sendingObjectId);
		if (quest == null || quest.participants == null || notification.fromPlayerId == null || notification.objectId2 == null)
		{
			return;
		}
		if (!quest.participants.ContainsKey(notification.fromPlayerId))
		{
			quest.AddParticipant(notification.fromPlayerId);
		}
		QuestParticipant participant = quest.participants[notification.fromPlayerId];
		QuestParticipant.QuestItemCollectInfo item = participant.collectedItems.Find(i => i.templateId != null && i.templateId.Equals(notification.objectId2));
		if (item == null)
		{
			item = new QuestParticipant.QuestItemCollectInfo();
			item.templateId = notification.objectId2;
			participant.collectedItems.Add(item);
		}
		item.instanceId = notification.objectId;
		item.quantity += notification.quantity;
		item.collectTime = DateTime.Now;

		if (ClientManager.Instance.player != null && notification.fromPlayerId.Equals(ClientManager.Instance.player.oid))
		{
			UpdateContributionHandlers(item.templateId, item.quantity);
		}
	}

	public virtual void OnAwardOfferedNotify(Notification notification)
	{
	}

	public virtual void OnPlayerConfirmedQuest(Notification notification)
	{
	}

	public virtual void OnEventInProgressNotify(Notification notification)
	{
	}

	public virtual void OnEventEndedNotify(Notification notification)
	{
	}

	public virtual void OnEvictNotify(GSFEvictNotify notification)
	{
	}

	public virtual void OnSyncPlayerRemovedNotify(GSFRemovePlayerNotify notification)
	{
	}

	public virtual void OnSyncPlayerAction(GSFPlayerActionNotify.GSFRequest request)
	{
	}

	public virtual void OnChangeObjectStateNotify(GSFChangeObjectNotify.GSFRequest notificationRequest)
	{
	}

	// Service replies -----------------------------------------------------------------------

	public virtual void OnStartSvc(GSFStartQuestSvc.GSFResponse response, GSFStartQuestSvc.GSFRequest request, params object[] viewContext)
	{
	}

	public virtual void OnCompleteSvc(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request, params object[] viewContext)
	{
	}

	public virtual void OnCreateSvc(GSFCreateQuestSvc.GSFResponse response, GSFCreateQuestSvc.GSFRequest request)
	{
	}

	public virtual void OnAcceptSvc(GSFAcceptQuestSvc.GSFResponse response, GSFAcceptQuestSvc.GSFRequest request)
	{
	}

	public virtual void OnAbandonSvc(GSFAbandonQuestSvc.GSFResponse response, GSFAbandonQuestSvc.GSFRequest request, params object[] viewContext)
	{
	}

	public virtual void OnManageSyncObjectsSvc(GSFManageSynchronizedObjectsSvc.GSFResponse response, GSFManageSynchronizedObjectsSvc.GSFRequest request, params object[] viewContext)
	{
	}

	public virtual void OnAwardOffered(GSFQuestAwardElement award, QuestBase quest)
	{
	}

	public virtual void OnGetCmsMissions(List<GSFQuest> missions, object[] parameters)
	{
	}

	public virtual void OnGetCmsMissionsError(GSFErrorMessage error)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
	}

	// Contributions -------------------------------------------------------------------------

	public void RegisterForContributions(ContributionHandler handler)
	{
		mContributionHandlers += handler;
	}

	public void UnRegisterForContributions(ContributionHandler handler)
	{
		mContributionHandlers -= handler;
	}

	protected void UpdateContributionHandlers(GSFOID itemId, int quantity)
	{
		if (mContributionHandlers != null)
		{
			mContributionHandlers(itemId, quantity);
		}
	}

	/// <summary>
	/// Adds an item the local player holds in the active quest (as the server lists it) and tells
	/// the contribution listeners.
	/// </summary>
	protected QuestParticipant.QuestItemCollectInfo AddNewCollectedItem(GSFPlayerQuestObject questObject)
	{
		QuestParticipant.QuestItemCollectInfo item = AddNewCollectedItem(questObject.objectId, questObject.quantity);
		if (item != null)
		{
			item.collectTime = questObject.collectedDate;
			UpdateContributionHandlers(item.templateId, item.quantity);
		}
		return item;
	}

	/// <summary>
	/// Adds a new collected item entry for the local player in the active quest; null when there
	/// is no active quest or player.
	/// </summary>
	protected QuestParticipant.QuestItemCollectInfo AddNewCollectedItem(GSFOID itemId, int quantity)
	{
		QuestBase quest = GetActiveQuest();
		if (quest == null || quest.participants == null || ClientManager.Instance.player == null)
		{
			return null;
		}
		GSFOID playerId = ClientManager.Instance.player.oid;
		if (!quest.participants.ContainsKey(playerId))
		{
			quest.AddParticipant(playerId);
		}
		QuestParticipant.QuestItemCollectInfo item = new QuestParticipant.QuestItemCollectInfo();
		item.templateId = itemId;
		item.quantity = quantity;
		quest.participants[playerId].collectedItems.Add(item);
		return item;
	}
}
