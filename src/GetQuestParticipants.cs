/*
 * Loads the participants and their collected items for a mob quest as one queued step, rebuilding
 * mQuest.participants from server rule data. Begin sends a request for the
 * "Character.Player.Participant" rule. Its handler clears the participant list, adds each
 * committed player, and then chains a request for the "Item" rule. That second handler adds any
 * further players, attaches their item collection records and ends the step. A failed request at
 * either stage logs and ends the step too, so the queue moves on with whatever data was already
 * stored.
 */
using System;
using UnityEngine;

/// <summary>
/// This object handles loading all the quest participants for a mobquest when its loaded
/// </summary>
public class GetQuestParticipants : QueueableObject
{
    private QuestBase mQuest;

    public GetQuestParticipants(QuestBase quest)
    {
        mQuest = quest;
    }

    public override void Begin()
    {
        // The true argument, the null and both callbacks are passed in the same order as the item
        // request in HandleParticipantStateZero; the response reaches HandleParticipantStateZero.
        QuestManager.Instance.GetRuleInstanceData(mQuest.playerQuestId, mQuest.template.oid, mQuest.parentLocationId, "Character.Player.Participant", true, null, HandleParticipantStateZero, HandleError);
    }

    /// <summary>
    /// Called when rule results are returned for getting all the participants with a 0 state
    /// </summary>
    /// <param name="session">Ghost Session</param>
    /// <param name="response">Response Message</param>
    /// <param name="request">Request Message</param>
    /// <param name="viewContext">Extra params</param>
    void HandleParticipantStateZero(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleInstanceDataSvc.GSFResponse resp = (GSFGetRuleInstanceDataSvc.GSFResponse) response.Body;

        // The list is cleared only here, so the item step that follows adds to this fresh list
        // rather than to stale data.
        mQuest.participants.Clear();

        if (resp.property.childrenGroup.ContainsKey("Committed"))
        {
            foreach (GSFRuleProperty property in resp.property.childrenGroup["Committed"])
            {
                if (property.properties.ContainsKey("PlayerID"))
                {
                    GSFOID participant = new GSFOID();
                    // PlayerID is stored as hexadecimal text, so "1A" parses to the id 26.
                    participant.Set(Convert.ToInt64(property.properties["PlayerID"], 16));
                    mQuest.AddParticipant(participant);
                }
            }
        }

        // This second request is sent only after the participant list is rebuilt, which keeps the
        // two steps in order.
        QuestManager.Instance.GetRuleInstanceData(mQuest.playerQuestId,
                                                  mQuest.template.oid,
                                                  mQuest.parentLocationId,
                                                  "Item",
                                                  true,
                                                  null,
                                                  HandleItemCollectionStateZero,
                                                  HandleError);
    }

    void HandleItemCollectionStateZero(GSFSession session,
                                       GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRuleInstanceDataSvc.GSFResponse resp = (GSFGetRuleInstanceDataSvc.GSFResponse) response.Body;

        if (resp.property.childrenGroup.ContainsKey("Committed"))
        {
            foreach (GSFRuleProperty property in resp.property.childrenGroup["Committed"])
            {
                // Entries with no PlayerID or no Count are skipped whole. TemplateID is read below
                // without a check.
                if (!property.properties.ContainsKey("PlayerID") ||
                    !property.properties.ContainsKey("Count"))
                    continue;

                var playerId = new GSFOID();
                playerId.Set(Convert.ToInt64(property.properties["PlayerID"], 16));
                // Item collectors are added as participants too, so the lookup on the last line of
                // the loop finds an entry even for a player not listed in the first response.
                mQuest.AddParticipant(playerId);
                
                var itemInfo = new QuestParticipant.QuestItemCollectInfo();

                // Unlike the ids, Count is parsed as decimal.
                itemInfo.quantity = Convert.ToInt32(property.properties["Count"]);
                // The rule property's modified time is used as the moment the item was collected.
                itemInfo.collectTime = property.modifiedTime;
                var itemTemplateId = new GSFOID();
                itemTemplateId.Set(Convert.ToInt64(property.properties["TemplateID"], 16));
                itemInfo.templateId = itemTemplateId;
                itemInfo.instanceId = property.ID;

                mQuest.participants[playerId].collectedItems.Add(itemInfo);
            }
        }

        // Ends the queued step only after both rule responses have been handled.
        End();
    }

    /// <summary>
    /// Callback for failed operation
    /// </summary>
    /// <param name="session">Ghost Session</param>
    /// <param name="error">Error Message</param>
    /// <param name="request">Request Message</param>
    /// <param name="viewContext">Extra Params</param>
    void HandleError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("Error - Couldn't get participant info for mobquest.");
        // Ends the step even on failure, so the queue is not blocked.
        End();
    }
}
