/*
 * Singleton client for the NPC calls of the user service. Each request method sends a call through
 * UserServiceCall, and its handler copies the response into the shared lists and maps, then
 * rebroadcasts it through NotificationService under a named event. Maps are cleared when a request
 * is sent rather than when it returns, so each handler fills them from empty. Looking up a store
 * by NPC name is a chain of callbacks: zones are fetched, the NPCs of the Spring Bay zone are
 * searched for a matching prefab asset, and then that NPC's store is fetched. Each step registers
 * the next listener and removes its own. Start and Stop bracket the level-up listener, and Stop
 * also empties the cached NPC data.
 */
using System.Collections.Generic;

public class NPCManager : BaseCommunicationManager
{
    /// <summary>
    /// Client-side relationship record for one NPC. max starts at -1 until server values are copied
    /// in, and script is read by RemoveNPCMarkers.
    /// </summary>
    public class NPCRelationship
    {
        public int level;
        public int points;
        public int min;
        public int max = -1;
        public NPCController script;
    }

    public List<GSFOID> listNpcs = new List<GSFOID>();
    public List<GSFOID> lockedNpcs = new List<GSFOID>();
    public List<GSFOID> allNpcs = new List<GSFOID>();
    public List<GSFOID> lockedAllNpcs = new List<GSFOID>();
    
    public Dictionary<GSFOID, GSFNPC> npcMap = new Dictionary<GSFOID, GSFNPC>();
    public Dictionary<GSFOID, GSFNPC> allNpcMap = new Dictionary<GSFOID, GSFNPC>();
    public Dictionary<GSFOID, GSFNPC> playerNpcMap = new Dictionary<GSFOID, GSFNPC>();    
    public Dictionary<GSFOID, NPCRelationship> listRelationships = new Dictionary<GSFOID, NPCRelationship>();
    
    public GSFOID currentZone;
    private string mFindNPCName = string.Empty;
    private GSFZone mZone;
    
    public NPCRelationship defaultLevel;

    private List<GSFQuest> questList;
    
    public static string cNPCManagerLocksUpdateEvent;
    
    public static string cNPCManagerLevelUp;

    /// <summary>
    /// Private so that Instance is the only object. It also assigns the two static event names,
    /// which are set when Instance is built.
    /// </summary>
    private NPCManager()
    {
        cNPCManagerLocksUpdateEvent = "NPC_MANAGER_LOCKS_UPDATE_EVENT";
        cNPCManagerLevelUp = "NPC_MANAGER_LEVEL_UP";
    }

    public static readonly NPCManager Instance = new NPCManager();
    
    /// <summary>
    /// Zone treated as the home zone: GetHomeZoneNPCs requests it, and GetPlayerNPCsHandler leaves
    /// its NPCs out of playerNpcMap.
    /// </summary>
    public static GSFOID HardCodedZoneId = new GSFOID(4, 16, 0, 2937912L);
    
    public void Start()
    {
        NotificationService<bool>.AddListener(cNPCManagerLevelUp, LevelUpEvent);
        // Relationship levels are requested only while no default level is held.
        if (defaultLevel == null)
            NPCStoreManager.Instance.GetRelationshipLevels();
    }
    
    public void Stop()
    {
        NotificationService<bool>.RemoveListener(cNPCManagerLevelUp, LevelUpEvent);
        CleanUp();
    }
    
    public void LevelUpEvent(bool aBool)
    {
        // A level-up can change which NPCs are locked, so the lock list is rebuilt from the
        // server.
        UpdateLockedNpcs();
    }

    /// <summary>
    /// Starts the name-to-store chain. The answer arrives as a GSFStore on the GetStoreIdByNPCName
    /// event, and nothing arrives if no NPC matches.
    /// </summary>
    public void GetStoreIdByNPCName(string name)
    {
        NotificationService<GSFOID>.AddListener("FindNPCByName", GotNPCID);
        Instance.FindNPCsByName(name);
    }

    public void FindNPCsByName(string name)
    {
        NotificationService<System.Collections.Generic.List<GSFZone>>.AddListener("GetZonesDictionaryEvent", GetZones);
        ZoneManager.Instance.GetZones(false);
        // Read later by GetNPCsByNameHandler, after the zone list and the NPC request have both
        // come back.
        mFindNPCName = name;
    }

    public void GetNPCs(GSFOID playerId, GSFOID zoneId)
    {
        // Cleared at send time because the handler adds entries with Dictionary.Add, which throws
        // on a key that is already present.
        npcMap.Clear();
        lockedNpcs.Clear();
        UserServiceCall(GSFUserMessageTypes.GET_PLAYER_NPCS,
                        new GSFGetPlayerNpcsSvc.GSFRequest(playerId, zoneId),
                        new GSFSession.CallResponseHandler(GetNPCsHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }

    public void GetHomeZoneNPCs(GSFOID playerId)
    {
        npcMap.Clear();
        lockedNpcs.Clear();
        UserServiceCall(GSFUserMessageTypes.GET_PLAYER_NPCS,
                        new GSFGetPlayerNpcsSvc.GSFRequest(playerId, HardCodedZoneId),
                        new GSFSession.CallResponseHandler(GetHomeZoneNPCsHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }

    public void GetPlayerNPCs(GSFOID playerId, GSFOID zoneId = null)
    {
        playerNpcMap.Clear();
        UserServiceCall(GSFUserMessageTypes.GET_PLAYER_NPCS,
                        new GSFGetPlayerNpcsSvc.GSFRequest(playerId, zoneId),
                        new GSFSession.CallResponseHandler(GetPlayerNPCsHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }
    
    public void UpdateLockedNpcs()
    {
        // The query covers the ids in listNpcs, and the handler refills only the locked entries.
        lockedNpcs.Clear();
        UserServiceCall(GSFUserMessageTypes.GET_ALL_NPCS,
                        new GSFGetNpcsSvc.GSFRequest(listNpcs, false),
                        new GSFSession.CallResponseHandler(UpdateLockedNpcsHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }

    public void GetNPCRelationships(GSFOID zoneID)
    {
        UserServiceCall(GSFUserMessageTypes.GET_NPC_RELATIONSHIPS,
                        new GSFGetNpcRelationshipsSvc.GSFRequest(zoneID),
                        new GSFSession.CallResponseHandler(GetNPCRelationshipsHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }
    
    /// <summary>
    /// Only the id and the points go to the server. The handler then reloads relationships for
    /// currentZone.
    /// </summary>
    public void NpcInteraction(GSFOID npcID, int level, int points)
    {
        UserServiceCall(GSFUserMessageTypes.NPC_INTERACTION,
                        new GSFNpcInteractionSvc.GSFRequest(npcID, points),
                        new GSFSession.CallResponseHandler(NpcInteractionHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }
    
    public void GetRuleCount(GSFOID instanceId, GSFOID templateId, GSFOID locationId, string expression, bool evaluate, GSFSession.CallResponseHandler callback)
    {
        // Passes null as the error handler, so only the caller's callback is registered.
        UserServiceCall(GSFUserMessageTypes.GET_RULE_COUNT,
                        new GSFGetRuleCountSvc.GSFRequest(instanceId, templateId, locationId, expression, null, evaluate),
                        callback,
                        null
                        );
    }

    public void GetRuleCountList(List<GSFOID> oids, List<string> expressions, bool evaluate, GSFSession.CallResponseHandler callback)
    {
        UserServiceCall(GSFUserMessageTypes.GET_RULE_COUNT_LIST,
                        new GSFGetRuleCountListSvc.GSFRequest(oids, expressions, null, evaluate),
                        callback,
                        null
                        );
    }
    
    public void GetDebugQuests()
    {
        // The first successful response is cached for the manager's lifetime. Later calls replay
        // it without a request, and CleanUp does not clear it.
        if (questList != null)
        {
            NotificationService<List<GSFQuest>>.Notify("GetTaskList", questList);
            return;
        }
        UserServiceCall(GSFUserMessageTypes.GET_DEBUG_QUESTS,
                        new GSFGetDebugQuestsSvc.GSFRequest(null),
                        new GSFSession.CallResponseHandler(GetDebugQuestsHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }
    
    public void DebugCreateQuest(GSFOID questID)
    {
        UserServiceCall(GSFUserMessageTypes.DEBUG_CREATE_QUEST,
                        new GSFDebugCreateQuestSvc.GSFRequest(questID, null),
                        new GSFSession.CallResponseHandler(DebugCreateQuestHandler),
                        new GSFSession.CallErrorHandler(ErrorHandler)
                        );
    }

    private bool NPCHasProperAssets(Dictionary<string, List<GSFAsset>> assets)
    {
        // An NPC counts as usable only if all four asset groups are present, whatever they
        // contain.
        if (assets.ContainsKey("Prefab_Unity3D") &&
            assets.ContainsKey("Location_Unity3D") &&
            assets.ContainsKey("Text") &&
            assets.ContainsKey("Relationship_Text"))
        {
            return true;
        }
        
        return false;
    }
    
    #region Response Handlers
    
    private void GetNPCsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerNpcsSvc.GSFResponse res = (GSFGetPlayerNpcsSvc.GSFResponse)response.Body;
        foreach(GSFNPC npc in res.npcs)
        {
            npcMap.Add(npc.oid, npc);
            if (npc.locked)
                lockedNpcs.Add(npc.oid);
        }
        
        // Sends every NPC in the response, locked ones included.
        NotificationService<List<GSFNPC>>.Notify("NPCsEvent", res.npcs);
    }
    
    private void GetHomeZoneNPCsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerNpcsSvc.GSFResponse res = (GSFGetPlayerNpcsSvc.GSFResponse)response.Body;
        List<GSFNPC> npcList = new List<GSFNPC>();
        // NPCs are recorded only when the yard being shown belongs to the local player; otherwise
        // an empty list is sent. Locked NPCs go to lockedNpcs and are left out of the list that is
        // sent.
        if (ZoneManager.Instance.yardPlayerId == ClientManager.Instance.player.oid)
        {
            foreach(GSFNPC npc in res.npcs)
            {
                npcMap.Add(npc.oid, npc);
                if (npc.locked)
                    lockedNpcs.Add(npc.oid);
                else
                    npcList.Add(npc);
            }
        }
        
        NotificationService<List<GSFNPC>>.Notify("NPCsEvent", npcList);
    }

    private void GetPlayerNPCsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerNpcsSvc.GSFResponse res = (GSFGetPlayerNpcsSvc.GSFResponse)response.Body;
        
        foreach(GSFNPC npc in res.npcs)
        {
            // The notification still carries every NPC in the response; only playerNpcMap leaves
            // out those in HardCodedZoneId.
            if (npc.zoneId != HardCodedZoneId)
                playerNpcMap.Add(npc.oid, npc);
        }

        NotificationService<List<GSFNPC>>.Notify("PlayerNPCsEvent", res.npcs);
    }

    private void UpdateLockedNpcsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetNpcsSvc.GSFResponse res = (GSFGetNpcsSvc.GSFResponse)response.Body;
        
        foreach(GSFNPC npc in res.npcs)
        {
            if (npc.locked)
                lockedNpcs.Add(npc.oid);
        }
        
        // Carries no payload, so listeners read lockedNpcs themselves.
        NotificationService<UnityEngine.Object>.Notify(cNPCManagerLocksUpdateEvent, null);
    }

    private void GetNPCRelationshipsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetNpcRelationshipsSvc.GSFResponse res = (GSFGetNpcRelationshipsSvc.GSFResponse)response.Body;
        
        foreach (GSFNpcRelationship relationship in res.relationships)
        {
            // Existing records are updated in place so that any script already attached to them is
            // kept. New records start with no script.
            if (listRelationships.ContainsKey(relationship.npcID))
            {
                listRelationships[relationship.npcID].level = relationship.level;
                listRelationships[relationship.npcID].points = relationship.points;
                listRelationships[relationship.npcID].min = relationship.minPoints;
                listRelationships[relationship.npcID].max = relationship.maxPoints;
            }
            else
            {
                NPCRelationship level = new NPCRelationship();
                level.level = relationship.level;
                level.points = relationship.points;
                level.min = relationship.minPoints;
                level.max = relationship.maxPoints;
                listRelationships.Add(relationship.npcID, level);
            }
        }
                
        NotificationService<List<GSFNpcRelationship>>.Notify("NPCRelationshipsEvent", res.relationships);
    }
    
    private void NpcInteractionHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if (currentZone != null)
            GetNPCRelationships(currentZone);        
    }

    private void GetDebugQuestsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetDebugQuestsSvc.GSFResponse res = (GSFGetDebugQuestsSvc.GSFResponse)response.Body;
        questList = res.quests;
        NotificationService<List<GSFQuest>>.Notify("GetTaskList", questList);
    }
    
    private void DebugCreateQuestHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFDebugCreateQuestSvc.GSFResponse res = (GSFDebugCreateQuestSvc.GSFResponse)response.Body;
        TaskController.QuestInfo qInfo = new TaskController.QuestInfo();
        qInfo.questAssets = res.quest;
        qInfo.questAssets.playerQuestId = res.playerQuestId;
        qInfo.isDebugQuest = true;
        if (res.quest.children != null)
        {
            qInfo.questStepsAssets = new List<GSFQuest>();
            foreach(GSFQuest quest in res.quest.children)
            {
                // Step quests are matched by the decimal string of their oid's long value, and
                // steps with no entry in subQuestMap are dropped.
                if (res.subQuestMap.ContainsKey(quest.oid.ToLong().ToString()))
                {
                    GSFOID pqID = res.subQuestMap[quest.oid.ToLong().ToString()];
                    quest.playerQuestId = pqID;
                    qInfo.questStepsAssets.Add(quest);
                }
            }
            // Sorts the steps ascending by ordinal, so ordinals 3, 1, 2 end up as 1, 2, 3.
            qInfo.questStepsAssets.Sort(delegate(GSFQuest q1, GSFQuest q2) {
                return q1.ordinal.CompareTo(q2.ordinal);
            });
        }
        
        // Keyed by the quest's parentId, the same field that GetQuestsByNPC compares to an NPC id.
        KeyValuePair<GSFOID, TaskController.QuestInfo> debugQuest = new KeyValuePair<GSFOID, TaskController.QuestInfo>(res.quest.parentId, qInfo);
        NotificationService<KeyValuePair<GSFOID, TaskController.QuestInfo>>.Notify("TriggerTeleport", debugQuest);
    }
    
    private void GetNPCsByNameHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetPlayerNpcsSvc.GSFResponse npcRes = (GSFGetPlayerNpcsSvc.GSFResponse)response.Body;
        
        foreach (GSFNPC npc in npcRes.npcs)
        {
            if (NPCHasProperAssets(npc.assetMap))
            {
                foreach(System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<GSFAsset>> dict in npc.assetMap)
                {
                    // An empty asset group ends the check of this NPC, and the search moves on to the next one.
                    if (dict.Value.Count <= 0)
                        break;
                    
                    if (dict.Key == "Prefab_Unity3D")
                    {
                        foreach(GSFAsset anAsset in dict.Value)
                        {
                            // The resource name must contain "NPC" and equal mFindNPCName exactly.
                            // The first match ends the whole search.
                            if (anAsset.resName.Contains("NPC") && anAsset.resName.Equals(mFindNPCName))
                            {
                                NotificationService<GSFOID>.Notify("FindNPCByName", npc.oid);
                                return;
                            }
                        }
                    }
                }
            }
        }
    }
    
    private void GetZones(List<GSFZone> zones)
    {
        // Removed first so that a later zone broadcast does not restart the search.
        NotificationService<List<GSFZone>>.RemoveListener("GetZonesDictionaryEvent", GetZones);
        foreach(GSFZone zone in zones)
        {
            // Every zone named Spring Bay sends a request, and mZone keeps the last one found.
            if (zone.name == "Spring Bay")
            {
                mZone = zone;
                UserServiceCall(GSFUserMessageTypes.GET_PLAYER_NPCS,
                                new GSFGetPlayerNpcsSvc.GSFRequest(ClientManager.Instance.player.oid, zone.oid),
                                new GSFSession.CallResponseHandler(GetNPCsByNameHandler),
                                new GSFSession.CallErrorHandler(ErrorHandler)
                                );
            }
        }
    }
    #endregion
    
    private void GotNPCID(GSFOID NPCOID)
    {
        NotificationService<GSFOID>.RemoveListener("FindNPCByName", GotNPCID);
        NotificationService<GSFStore>.AddListener("Got NPC Store", GotNPCStore);
        // Uses the zone stored by GetZones, so this relies on that step having run.
        NPCStoreManager.Instance.GetStoreId(mZone.oid, NPCOID);
    }
    
    private void GotNPCStore(GSFStore NPCStore)
    {
        NotificationService<GSFStore>.RemoveListener("Got NPC Store", GotNPCStore);
        // Forwards the store under the event that callers of GetStoreIdByNPCName listen on.
        NotificationService<GSFStore>.Notify("GetStoreIdByNPCName", NPCStore);
    }
    
    public void RemoveNPCMarkers(List<long> npcNames)
    {
        // npcNames holds NPC ids as long values, and these are the ones to keep. Every other
        // relationship that has a script loses its marker icon.
        foreach(var pair in listRelationships)
        {
            NPCController npc = pair.Value.script;
            if (npc != null && !npcNames.Contains(pair.Key.ToLong()))
                npc.RemoveMarkerIcon();
        }
    }
    
    public List<GSFQuest> GetQuestsByNPC(GSFOID pNpcId, List<GSFQuest> pQuestList)
    {
        // A null list gives null rather than an empty list. Otherwise, quests whose parentId
        // equals the NPC id are returned in their original order.
        if (pQuestList == null) return null;
        List<GSFQuest> returnList = new List<GSFQuest>();
        foreach(GSFQuest quest in pQuestList)
        {
            if (quest.parentId == pNpcId)
                returnList.Add(quest);
        }
        return returnList;
    }

    private void CleanUp()
    {
        // Empties every NPC list and map, but questList, currentZone and defaultLevel are kept.
        listNpcs.Clear();
        lockedNpcs.Clear();
        allNpcs.Clear();
        lockedAllNpcs.Clear();
        
        npcMap.Clear();
        allNpcMap.Clear();
        playerNpcMap.Clear();
        listRelationships.Clear();
    }
}
