/*
 * Loads a mob quest's rule setup, participants and collected items from the server through a chain
 * of three asynchronous requests, each started by the previous handler. Begin asks for rule
 * instance info; its handler walks Maps, RuleSets and Rules to set the quest's total amount,
 * gathers award template expressions, then requests participant data. That handler rebuilds the
 * participant set and requests item data, whose handler records each player's collected items,
 * notifies the HUD and calls End. Every step reads and writes the one Mobquest object held by the
 * instance.
 */
using System;
using UnityEngine;


/// <summary>
/// This queueableObject gets the mob quest participant info from the server
/// </summary>
public class GetMobQuestParticipants : QueueableObject
{
    /// <summary>
    /// The quest whose ids drive every request and into which every handler writes its results.
    /// </summary>
    Mobquest mQuest;

    public GetMobQuestParticipants(Mobquest quest)
    {
        mQuest = quest;
    }

    public override void Begin()
    {
        // Begin only sends the first request; the queue item stays open until a later handler
        // calls End or Failed.
        QuestManager.Instance.GetRuleInstanceInfo(mQuest.playerQuestId, mQuest.template.oid, mQuest.parentLocationId, true, null,
            GetRuleInstanceInfoHandler, null);
    }

    void GetRuleInstanceInfoHandler(GSFSession session, GSFResponseMessage response,
        GSFRequestMessage request, params object[] viewContext)
    {
            GSFGetRuleInstanceInfoSvc.GSFResponse dataResponse = (GSFGetRuleInstanceInfoSvc.GSFResponse)
                response.Body;
        var property = dataResponse.property;

        // On any early return here the chain stops and Failed is called, so the queue item is
        // finished as failed.
        if (property == null || property.childrenGroup == null)
        {
                UnityEngine.Debug.LogError("pass null to RuleInfoHandler, please check it!");
            Failed();
            return;
        }

        // Without a "Maps" group there is nothing to read, so the whole chain is abandoned here.
        if (!property.childrenGroup.ContainsKey("Maps"))
        {
            Debugger.LogError("Couldn't find map key ( there are " + property.childrenGroup.Count + " )");
            Failed();
            return;
        }
        var Maps = property.childrenGroup["Maps"];

        if (Maps == null)
        {
            Debugger.LogError("property.childrenGroup[\"Maps\"] is null! please check it!");
            Failed();
            return;
        }


        // A map whose childrenGroup is null is only logged; none of its rules or awards are read
        // and ParseTemplateExpressions is not called for it.
        foreach (var map in Maps)
        {
            if (map.childrenGroup == null)
            {
                Debugger.LogWarning("prop.childrenGroup is null");
            }
            else
            {
                // These checks only log. The RuleSets and Rules lookups below skip a missing key
                // or null list instead of throwing.
                if (!map.childrenGroup.ContainsKey("RuleSets") || map.childrenGroup["RuleSets"] == null
                    || !map.childrenGroup["RuleSets"][0].childrenGroup.ContainsKey("Rules"))
                {
                    Debugger.LogWarning("prop.childrenGroup has no RuleSets, or no Rules");
                }
                else if (map.childrenGroup["RuleSets"][0].childrenGroup["Rules"] == null)
                {
                    Debugger.LogWarning("prop.childrenGroup[\"RuleSets\"][0].childrenGroup[\"Rules\"] is null");
                }

                // The warnings above inspect only the first rule set, but this loop walks every
                // rule set in the map.
                var RuleSets = map.childrenGroup.ContainsKey("RuleSets") ? map.childrenGroup["RuleSets"] : null;
                if (RuleSets != null)
                foreach (var ruleset in RuleSets)
                {
                    var Rules = ruleset.childrenGroup.ContainsKey("Rules") ? ruleset.childrenGroup["Rules"] : null;
                    if (Rules == null)
                    {
                        continue;
                    }
                    foreach (var rule in Rules)
                    {
                        var properties = rule.properties;

                        if (properties == null || !properties.ContainsKey("OIDS") || properties["OIDS"] == null)
                        {
                            Debugger.LogWarning("Null properties, no OIDS, or null OIDS properties");
                            continue;
                        }

                        // A rule whose OIDS text is exactly this literal is skipped before any
                        // parsing.
                        if (properties["OIDS"] == "[0]")
                        {
                            continue;
                        }

                        // OIDS holds a bracketed, comma-separated list: "[12, 34]" splits into
                        // "[12" and " 34]", which become "12" and "34" once brackets are removed
                        // and spaces trimmed. long.Parse throws on any piece that is not a plain
                        // integer.
                        string[] individualOids = properties["OIDS"].Split(',');
                        foreach (var individualOid in individualOids)
                        {
                            string oidString = individualOid.Replace("]", string.Empty).Replace("[", string.Empty).Trim();
                            GSFOID oid = new GSFOID(long.Parse(oidString));
                            if (mQuest.spawnPoints != null)
                            {
                                foreach (var spawnPoint in mQuest.spawnPoints)
                                {
                                    // Each matching rule that has a Count overwrites totalAmount,
                                    // so the last match wins; with no match the previous value is
                                    // kept.
                                    if (spawnPoint.Key == oid && properties.ContainsKey("Count"))
                                    {
                                        mQuest.totalAmount = Convert.ToInt32(properties["Count"]);
                                    }
                                }
                            }
                        }
                    }
                }

                if (map.childrenGroup.ContainsKey("AwardSets"))
                {
                    var awardSets = map.childrenGroup["AwardSets"];
                    if (awardSets != null)
                    {
                        foreach (var awardSet in awardSets)
                        {
                            if (awardSet.childrenGroup.ContainsKey("Awards"))
                            {
                                // Reassigning awardSets does not disturb the outer loop, which
                                // already holds the enumerator of the original list.
                                awardSets = awardSet.childrenGroup["Awards"];
                                foreach (var award in awardSets)
                                {
                                    var awardProperties = award.properties;
                                    if (awardProperties != null && awardProperties.ContainsKey("GameEventableTemplateExpression"))
                                    {
                                        mQuest.eventableTemplateExpressions.Add(
                                            awardProperties["GameEventableTemplateExpression"]);
                                    }
                                }
                            }
                        }
                    }
                }

                // Runs once per map that has a childrenGroup, after that map's award expressions
                // have been appended.
                mQuest.ParseTemplateExpressions();
            }
        }
        
        // Second request, filtered to participant records; both a success handler and HandleError
        // are supplied.
        QuestManager.Instance.GetRuleInstanceData(mQuest.playerQuestId, mQuest.template.oid, mQuest.parentLocationId,
            "Character.Player.Participant",
            true, null, HandleParticipantStateZero, HandleError);
    }

    void HandleParticipantStateZero(GSFSession session, GSFResponseMessage response,
        GSFRequestMessage request, params object[] viewContext)
    {
            GSFGetRuleInstanceDataSvc.GSFResponse dataResponse = (GSFGetRuleInstanceDataSvc.GSFResponse)
                response.Body;
        // Clearing first means the set holds only the committed participants from this response;
        // the item handler then adds to the same set.
        mQuest.participants.Clear();

        if (dataResponse.property.childrenGroup.ContainsKey("Committed"))
        {
            foreach (var prop in dataResponse.property.childrenGroup["Committed"])
            {
                if (prop.properties.ContainsKey("PlayerID"))
                {
                    var playerId = new GSFOID();
                    // PlayerID is read as hexadecimal, so "1A" becomes 26; malformed text throws
                    // here.
                    playerId.Set(Convert.ToInt64(prop.properties["PlayerID"], 16));

                    mQuest.AddParticipant(playerId);
                }
            }
        }

        QuestManager.Instance.GetRuleInstanceData(mQuest.playerQuestId, mQuest.template.oid, mQuest.parentLocationId, "Item",
            true,
            null, HandleItemCollectionStateZero, HandleError);
    }

    void HandleItemCollectionStateZero(GSFSession session, GSFResponseMessage response,
        GSFRequestMessage request, params object[] viewContext)
    {
            GSFGetRuleInstanceDataSvc.GSFResponse dataResponse = (GSFGetRuleInstanceDataSvc.GSFResponse)
                response.Body;

        if (dataResponse.property.childrenGroup.ContainsKey("Committed"))
        {
            foreach (var prop in dataResponse.property.childrenGroup["Committed"])
            {
                // TemplateID is not checked, so a missing one throws inside the try below and is
                // caught, but only after the player has already been added as a participant.
                if (prop.components.Count > 0 && prop.components[0] == "Item" && prop.properties.ContainsKey("PlayerID") &&
                    prop.properties.ContainsKey("Count"))
                {
                    try
                    {
                        var playerId = new GSFOID();
                        playerId.Set(Convert.ToInt64(prop.properties["PlayerID"], 16));

                        mQuest.AddParticipant(playerId);

                        var info = new QuestParticipant.QuestItemCollectInfo();
                        info.quantity = Convert.ToInt32(prop.properties["Count"]);
                        info.collectTime = prop.modifiedTime;

                        var templateId = new GSFOID();
                        templateId.Set(Convert.ToInt64(prop.properties["TemplateID"], 16));
                        info.templateId = templateId;
                        info.instanceId = prop.ID;

                        // Indexes by the id just passed to AddParticipant.
                        mQuest.participants[playerId].collectedItems.Add(info);
                    }
                    catch
                    {
                        Debugger.LogError("Invalid object returned for collection state zero");
                    }
                }
            }
        }

        // The HUD notifications go out only while a mob quest is active, but End is called either
        // way.
        if (QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) != null)
        {
            NotificationService<bool>.Notify("EnableMobQuestHud", true);
            NotificationService<Mobquest>.Notify("UpdateMobQuestLeader", mQuest);
        }

        End();
    }

    /// <summary>
    /// Shared error handler for both data requests; it ends the queue item as failed.
    /// </summary>
    void HandleError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request,
        params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
        Debugger.LogError("Error - Couldn't get participant info for mobquest.");

        if (QuestManager.Instance.GetActiveQuest(QuestType.Mobquest) != null)
        {
            NotificationService<bool>.Notify("EnableMobQuestHud", true);
        }

        Failed();
    }
}
