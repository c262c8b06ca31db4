/*
 * Loads up to three textures for a multiplayer quest (grid, NPC portrait and item icon) and ends
 * the queue item once each is loaded, has failed, or is not needed. Each part has a flag that is
 * set at once when nothing needs downloading, or later by its download callback or by
 * DownloadError, which tells the parts apart by comparing param with the same tags given to
 * LoadAsset. The item icon takes an extra round trip: the item's oid from the quest JSON is used
 * to fetch its assets, and then its "icon" image is downloaded. Every flag change is followed by
 * CheckComplete, which calls End when all three are set.
 */
using UnityEngine;
using System.Collections.Generic;


// This queueableObject enqueues asset downloads for a mob quest
public class LoadMobQuestAssets : QueueableObject
{
    MultiplayerNonSyncQuest mQuest;
    /// <summary>
    /// These three flags are true once their texture is loaded, failed, or skipped.
    /// </summary>
    bool grid;
    bool npc;
    bool item;

    public LoadMobQuestAssets(MultiplayerNonSyncQuest quest)
    {
        mQuest = quest;
    }

    public override void Begin()
    {
        // Counts downloads started for one part; the break keeps it at zero or one.
        int numImages = 0;
        List<GSFAsset> imgAssets;
        if (mQuest.gridTexture == null &&
            mQuest.template.assetMap.TryGetValue("Images", out imgAssets))
        {
            foreach (var asset in imgAssets)
            {
                if (asset.resName.Contains("grid"))
                {
                    DownloadManager.LoadAsset(asset, GotGridIcon, typeof(Texture2D), "grid", false, false, DownloadError);
                    ++numImages;
                    break;
                }
            }
        }

        // No download started (texture already set, no Images list, or no matching name), so this
        // part is done.
        if (numImages == 0)
        {
            grid = true;
        }

        numImages = 0;
        if (mQuest.npcTexture == null &&
            mQuest.template.assetMap.TryGetValue("Images", out imgAssets))
        {
            foreach (var asset in imgAssets)
            {
                if (asset.resName.Contains("icon"))
                {
                    DownloadManager.LoadAsset(asset, OnPortraitLoaded, typeof(Texture2D), "npc", false, false, DownloadError);
                    ++numImages;
                    break;
                }
            }
        }

        if (numImages == 0)
        {
            npc = true;
        }

        if (mQuest.itemTexture == null && mQuest.jsonData != null)
        {
            List<TreeNode> itemCollectionGrp = mQuest.jsonData.FindChildGroup("Item");
            if (itemCollectionGrp != null)
            {
                // Only the first node of the "Item" group is used; its "gsfoid" child must be
                // decimal text for long.Parse.
                var OID = itemCollectionGrp[0].GetChild("gsfoid").AsString();

                // ugh, need to parse out the oids from this json stuff.
                List<GSFOID> oids = new List<GSFOID>();
                GSFOID oid = new GSFOID(long.Parse(OID));
                oids.Add(oid);

                QuestManager.Instance.GetAssetsByOIDs(oids, OnGetAssets, null);
            }
            else
            {
                item = true;
            }
        }
        else
        {
            item = true;
        }

        // Covers the case where nothing was started; while any download is pending a flag is still
        // false and End waits for its callback.
        CheckComplete();
    }

    void OnGetAssets(GSFSession session,
        GSFResponseMessage response,
        GSFRequestMessage request,
        params object[] viewContext)
    {
        var data = (GSFGetAssetsByOIDsSvc.GSFResponse)response.Body;
        List<GSFAsset> imgAssets = null;
        bool started = false;
        // If there is no image map or no "icon" asset, no download starts and the item part
        // counts as done now.
        if (data.assets[0].assetMap.TryGetValue("Images", out imgAssets))
        {
            foreach (var asset in imgAssets)
            {
                if (asset.resName.Contains("icon"))
                {
                    DownloadManager.LoadAsset(asset, TaskItemLoaded, typeof(Texture2D), "item", false, false, DownloadError);
                    started = true;
                    break;
                }
            }
        }

        if (!started)
        {
            item = true;
            CheckComplete();
        }
    }

    void GotGridIcon(string path, object texture, object param)
    {
        grid = true;
        // The flag is set even if the object is not a Texture2D, in which case the texture is
        // stored as null.
        mQuest.gridTexture = texture as Texture2D;
        CheckComplete();
    }

    void OnPortraitLoaded(string path, object texture, object param)
    {
        npc = true;
        mQuest.npcTexture = texture as Texture2D;
        CheckComplete();
    }

    void TaskItemLoaded(string path, object texture, object param)
    {
        item = true;
        mQuest.itemTexture = texture as Texture2D;

        if (texture == null)
        {
            Debugger.LogWarning("Warning: Couldn't download Item Icon for " + mQuest.template.oid);
        }

        CheckComplete();
    }

    void DownloadError(string path, object texture, object param)
    {
        // A param matching none of the three tags sets no flag, so that part stays pending.
        var type = param as string;
        if (type == "grid")
        {
            Debugger.LogWarning("Warning: Couldn't download Grid Icon for " + mQuest.template.oid);
            grid = true;
            CheckComplete();
        }
        else if (type == "npc")
        {
            Debugger.LogWarning("Warning: Couldn't download NPC Icon for " + mQuest.template.oid);
            npc = true;
            CheckComplete();
        }
        else if (type == "item")
        {
            Debugger.LogWarning("Warning: Couldn't download Item Icon for " + mQuest.template.oid);
            item = true;
            CheckComplete();
        }
    }

    void CheckComplete()
    {
        if (grid && npc && item)
        {
            End();
        }
    }
}
