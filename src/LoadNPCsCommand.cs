/*
 * Loads the NPCs for a zone, or for the home zone when no zone id is given. Begin clears NPC store
 * state, subscribes to "NPCsEvent", fetches relationship levels if they are not loaded, and
 * requests relationships and NPCs. When NPCs arrive, their assets are registered, and spawn counts
 * are requested for all of them in one call. The counts go to an NpcDownloader object that
 * downloads the NPCs. The NPC store config is loaded alongside and fills the store's localised
 * tooltip strings. Only the "no NPCs" path ends the command here; otherwise the downloader is
 * given the queue's command event name.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadNPCsCommand : QueueableObject
{
    private List<GSFNPC> mNPCs;
    private GSFOID mPlayerId;
    private GSFOID mZoneId;

    public LoadNPCsCommand(GSFOID playerId, GSFOID zoneId)
    {
        mPlayerId = playerId;
        mZoneId = zoneId;
    }

	public override void Begin()
	{
        Debugger.LogComment("NPC Loading started at " + Time.time, Color.blue);
        NPCStoreManager.Instance.CleanUp();
        NotificationService<List<GSFNPC>>.AddListener("NPCsEvent", NPCsResponse);

        //relationship levels are only downloaded once and go away only when the game exits
        if (NPCManager.Instance.defaultLevel == null)
        {
            // Requested only while defaultLevel is null, so the levels are fetched once per
            // session.
            NPCStoreManager.Instance.GetRelationshipLevels();
        }

        // A null zone id means the home zone. Relationships and spawn points use
        // NPCManager.HardCodedZoneId, and the NPCs are requested by player only.
        if (mZoneId == null)
        {
            NPCManager.Instance.GetNPCRelationships(NPCManager.HardCodedZoneId);
            NPCManager.Instance.GetHomeZoneNPCs(mPlayerId);
            SpawnPoints.Instance.ParseZone(NPCManager.HardCodedZoneId);
        }
        else
        {
            NPCManager.Instance.GetNPCRelationships(NPCManager.Instance.currentZone);
            NPCManager.Instance.GetNPCs(mPlayerId, mZoneId);
        }
	}

    private void NPCsResponse(List<GSFNPC> npcs)
    {
        NotificationService<List<GSFNPC>>.RemoveListener("NPCsEvent", NPCsResponse);
        // A null or empty list ends the command; otherwise each NPC's asset map is registered
        // under "NPCContent" before the lookups start.
        if (npcs != null && npcs.Count >= 1)
        {
            foreach (GSFNPC npc in npcs)
            {
                SiteContentFactory.Instance.AddAsset("NPCContent", npc.assetMap, true);
            }

            mNPCs = npcs;
            GetNPCLocationAsset();
            LoadNPCConfig();
        }
        else
        {
            Debugger.LogComment("NPC Loading ended at " + Time.time, Color.blue);
            End();
        }
    }

    private void LoadNPCConfig()
    {
        foreach (GSFAsset configAsset in ClientManager.Instance.configList) 
        {
            if(configAsset.resName.Contains("NPCStore"))
            {
                // Every config asset whose name contains "NPCStore" is loaded, not just the first.
                DownloadManager.LoadAsset(configAsset, HandleNPCConfigLoaded, typeof(TreeNode), null, true, false);
            }
        }
    }

    private void GetNPCLocationAsset()
    {
        // The two lists are parallel: each NPC oid is paired with the "Counter.NPCSpawnPoint"
        // counter name.
        List<GSFOID> spawnArray = new List<GSFOID>();
        List<string> counterArray = new List<string>();
        foreach (GSFNPC item in mNPCs)
        {
            spawnArray.Add(item.oid);
            counterArray.Add("Counter.NPCSpawnPoint");
        }

        NPCManager.Instance.GetRuleCountList(spawnArray, counterArray, false, GetSpawnCountHandler);
    }
    public void GetSpawnCountHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) 
    {
        GSFGetRuleCountListSvc.GSFResponse reply = response.Body as GSFGetRuleCountListSvc.GSFResponse;

        GameObject obj = new GameObject("NpcDownloader");
        NPCsDownloader downloader = (NPCsDownloader)obj.AddComponent(typeof(NPCsDownloader));

        downloader.Npcs = mNPCs;
        // The event name combines LoadQueue.CommandEvent with this command's queue name, for the
        // downloader's use.
        downloader.EventName = LoadQueue.CommandEvent + queueName;
        foreach (GSFNPC npc in mNPCs)
        {
            long? locationID;
            locationID = null;
            GSFOIDLongPair found = null;
            // Linear search of the reply for this NPC's pair. A missing count logs an error and
            // uses location 0, and the long value is cast to int.
            foreach (GSFOIDLongPair pair in reply.itemPairs)
            {
                if (pair.a == npc.oid)
                {
                    found = pair;
                    break;
                }
            }
            if (found != null)
            {
                locationID = found.b;
            }
            else
            {
                Debug.LogError("Count for NPC " + npc.oid + " not found");
                locationID = 0L;
            }
            // A repeated NPC oid overwrites the earlier entry instead of adding a duplicate key.
            if (downloader.NPCLocations.ContainsKey(npc.oid))
            {
                downloader.NPCLocations[npc.oid] = (int)locationID;
            }
            else
            {
                downloader.NPCLocations.Add(npc.oid, (int)locationID);
            }
        }
        downloader.StartCoroutine("DownloadNPC");
    }

    private void HandleNPCConfigLoaded(string path, object treeNode, object param)
    {
        SerializeConfigFrom(treeNode as TreeNode);
    }

    public void SerializeConfigFrom(TreeNode root)
    {
        // Only children tagged "Tooltip" are handled; each is read by SerializeTooltipsFrom.
        foreach (TreeNode node in root.children)
        {
            if (node.TagIs("Tooltip"))
            {
                SerializeTooltipsFrom(node);
            }
        }
    }

    public void SerializeTooltipsFrom(TreeNode root)
    {
        // Each known tag's text is used as a localisation key, and the localised result is stored
        // in the matching static field on USNPCStoreManager. TPips and unknown tags are ignored.
        foreach (TreeNode node in root.children)
        {
            if (node.TagIs("TBuyNoMoney"))
            {
                USNPCStoreManager.strTBuyNoMoney = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TBuyLocked"))
            {
                USNPCStoreManager.strTBuyLocked = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TBuyUnlocked"))
            {
                USNPCStoreManager.strTBuyUnlocked = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TItemNoMoney"))
            {
                USNPCStoreManager.strTItemNoMoney = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TItemLocked"))
            {
                USNPCStoreManager.strTItemLocked = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TItemUnlocked"))
            {
                USNPCStoreManager.strTItemUnlocked = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TCloseButton"))
            {
                USNPCStoreManager.strTCloseStore = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TLeftArrowCannotScroll"))
            {
                USNPCStoreManager.strTLeftArrowCannotScroll = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TLeftArrowCanScroll"))
            {
                USNPCStoreManager.strTLeftArrowCanScroll = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TRightArrowCannotScroll"))
            {
                USNPCStoreManager.strTRightArrowCannotScroll = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TRightArrowCanScroll"))
            {
                USNPCStoreManager.strTRightArrowCanScroll = Localization.Instance.Get(node.AsString());
            }
            else if (node.TagIs("TPips"))
            {
            }
        }
    }
}
