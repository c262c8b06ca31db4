using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is used to wrap data about participants in a quest. We will need to store quest data
/// for items collected, the state of the player, last time location was updated, etc. Whenever a player
/// joins a quest, you can create a QuestParticipant to track their state while in the quest.
/// </summary>
public class QuestParticipant
{
	/// <summary>
	/// When an item is collected, we will record those details in QuestItemCollect.
	/// These details will live with the Quest Participant until the participant has left the quest.
	/// </summary>
    public class QuestItemCollectInfo
    {
        public GSFOID templateId;
        public GSFOID instanceId;
        public int quantity;
        public DateTime? collectTime;
    }

    /// <summary>
    /// Returns null when nothing has been collected, but returns DateTime.MinValue when items exist
    /// and none has a collect time.
    /// </summary>
    public System.Nullable<DateTime> lastCollectTime
    {
        get
        {
            if (collectedItems.Count == 0) return null;
            // MinValue is the starting point, so any recorded time replaces it; recentCollectTime
            // is never null inside the loop.
            System.Nullable<DateTime> recentCollectTime = DateTime.MinValue;
            foreach (QuestItemCollectInfo iter in collectedItems)
            {
                System.Nullable<DateTime> iterCollectTime = iter.collectTime;
                // Entries with no collect time are skipped; if several share the latest time, the
                // first one found is kept.
                if (iterCollectTime != null && recentCollectTime != null && iterCollectTime.Value > recentCollectTime.Value)
                    recentCollectTime = iter.collectTime;
            }
            return recentCollectTime;
        }
    }

	public bool playerLeft = false; //Indicates the player has left the quest instance.
    public bool hasCalledStartQuest = false; //Set to true when the player calls startQuest on the server to mark the player participating in the quest.
    public string playerName; //We store the string name of the player to display when their text bubble pops up.
    public GameObject playerGameObject = null; //A reference to the players game object
    public GSFOID playerId = null; //The player id of the player. Very important. We may have to get this from somewhere else.
    public ParticipantState participantState = ParticipantState.None; //The current state of the player, important for tracking state in multiplayer quest

	/// <summary>
	/// This is the main structure for tracking participant progress in the quest.
	///  The participant is added to the quest participant via the player id.
	/// </summary>
    public List<QuestItemCollectInfo> collectedItems = new List<QuestItemCollectInfo>();

	/// <summary>
	/// When a player participant changes states, we will implement the change here so that it
	/// can be handled elsewhere.
	/// </summary>
	/// <param name="newState">Desired state change</param>
	/// <param name="quest">Quest that we are changing the state for.</param>
    public void ChangeState(ParticipantState newState, QuestBase quest)
    {
        // The state is stored before either notification, so listeners already see the new value
        // when they run.
        participantState = newState;
        // Listeners are told that the participants changed before the controller reacts, with the
        // quest as the payload.
        NotificationService<QuestBase>.Notify("QuestParticipantsChanged", quest);
        // The change is routed through the singleton to the quest type's controller, which throws
        // if that type has no controller.
        QuestManager.Instance.OnParticipantStateChanged(quest, playerId, newState);
    }

}
