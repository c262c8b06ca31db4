using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// This is to guarantee we are following the most important protocols
/// when it comes to multiplayer quests.
/// 
/// Know, however, that these methods are called from the MultiplayerController.
/// </summary>
public interface IMultiplayerGameLogic
{
    MultiplayerQuest quest { get; set; }
    int tier { get; set; }

    /// <summary>
    /// Each object ID maps to a FIFO queue of floats, so values come out in the order they were
    /// added.
    /// </summary>
    Dictionary<GSFOID, Queue<float>> sequencedSpawns { get; set; }
    List<GSFOID> collectableIds { get; set; }

    void StartGame();
    void EndGame();
    void AbortGame();

    void OnPlayerTeleport();

    void ParticipantStateChange(GSFOID playerId, ParticipantState state);
    /// <summary>
    /// These handlers match the NotificationTypes members of the same name (16 and 15).
    /// </summary>
    void QuestItemCollected(Notification notification);
    void QuestFailed(Notification notification);
    /// <summary>
    /// Receives both the server response and the request it answers.
    /// </summary>
    void QuestComplete(GSFCompleteQuestSvc.GSFResponse response, GSFCompleteQuestSvc.GSFRequest request);
    void ObjectStateChange(GSFChangeObjectNotify.GSFRequest notificationRequest);
    void OnSyncPlayerAction(GSFPlayerActionNotify.GSFRequest request);
}
