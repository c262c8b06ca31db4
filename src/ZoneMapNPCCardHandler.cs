/*
 * Shows an NPC card on the zone map. ShowCard loads the layout asynchronously with the NPC's id as
 * its parameter. When the layout arrives, it is built and Visit and Close handlers are registered.
 * The card is then filled through named EventReceiver events with the NPC's relationship level and
 * progress and the visit button state. Further asynchronous loads supply the NPC's localized name,
 * skill and journal icon. Either button unregisters both handlers, and Visit also closes the map.
 */
using UnityEngine;

public class ZoneMapNPCCardHandler
{
    const string cLayoutFile = "UI/Layouts/ZoneMapNPCCard_Layout.txt";

    /// <summary>
    /// Kept so that CleanUp can unregister the same delegates that were registered.
    /// </summary>
    EventDelegate mVisitEvent;
    EventDelegate mCloseEvent;

    public ZoneMapNPCCardHandler() { }

    public void ShowCard(GSFOID npcOid)
    {
        DownloadManager.LoadAsset(cLayoutFile, OnLayoutLoaded, typeof(TreeNode), npcOid);
    }

    void OnLayoutLoaded(string path, object treeNode, object param)
    {
        // A failed or wrong-type load leaves the card unbuilt and registers no handlers.
        if (treeNode != null && treeNode is TreeNode)
        {
            UIManager.Instance.SerializeFrom(treeNode as TreeNode);

            mVisitEvent = new EventDelegate();
            mVisitEvent.eventName = "VisitButtonPressed: Click";
            mVisitEvent.callback = VisitButtonHandler;
            EventReceiver.RegisterEvent(mVisitEvent);

            mCloseEvent = new EventDelegate();
            mCloseEvent.eventName = "CloseButtonPressed: Click";
            mCloseEvent.callback = CloseButtonHandler;
            EventReceiver.RegisterEvent(mCloseEvent);

            GSFNPC npc = NPCManager.Instance.npcMap[(GSFOID)param];
            if (npc != null)
            {
                // Records the NPC that the visit action uses.
                USTeleport.npc = npc;

                NPCManager.NPCRelationship relation = new NPCManager.NPCRelationship();
                // When the NPC has no relationship entry, TryGetValue sets relation to the default
                // value.
                NPCManager.Instance.listRelationships.TryGetValue(npc.oid, out relation);

                // The level is shown as at least 1.
                int NPCLevel = Mathf.Max(relation.level, 1);
                EventReceiver.TriggerEvent("NPCLevel", NPCLevel.ToString());

                EventReceiver.TriggerEvent("ShowRegularFill", true);

                float width = 1.0f;

                // Progress fraction between the relationship bounds; e.g. min 100, max 300 and
                // points 150 give 0.25. When max is not above min, the bar stays full.
                if (relation.max > relation.min)
                    width = (float)(relation.points - relation.min) / (relation.max - relation.min);

                EventReceiver.TriggerEvent("SetRegularWidth", width);

                if (ZoneMapUIManager.Instance.visitNPCUnlocked)
                    EventReceiver.TriggerEvent("VisitButtonEnabled", null);
                else
                    EventReceiver.TriggerEvent("VisitButtonDisabled", null);

                foreach (System.Collections.Generic.KeyValuePair<string, System.Collections.Generic.List<GSFAsset>> asset in npc.assetMap)
                {
                    if (asset.Key == "Localized_Data")
                    {
                        if (asset.Value.Count > 0)
                        {
                            GSFAsset nameAsset = asset.Value[0];
                            // Only the first localized data asset is loaded; its Name and Skill
                            // cells feed OnNpcDetailsLoaded.
                            DownloadManager.LoadAsset(nameAsset, OnNpcDetailsLoaded, typeof(TreeNode), null, false, false);
                        }
                    }
                    else if (asset.Key == "Images")
                    {
                        foreach (GSFAsset image in asset.Value)
                        {
                            // The first image whose resource name contains journalicon, in any
                            // letter case, becomes the card picture.
                            if (image.resName.ToLower().Contains("journalicon"))
                            {
                                DownloadManager.LoadAsset(image, OnNpcImageLoaded, typeof(Texture2D), null, false, false);
                                break;
                            }
                        }
                    }

                }
            }
        }
    }

    void OnNpcDetailsLoaded(string path, object treeNode, object param)
    {
        if (treeNode != null && treeNode is TreeNode)
        {
            // Each matching cell triggers its event, so a later duplicate tag replaces the text
            // shown.
            foreach (TreeNode cell in (treeNode as TreeNode).children)
            {
                if (cell.tag == "Name")
                {
                    EventReceiver.TriggerEvent("NPCName", cell.AsString());
                }
                else if (cell.tag == "Skill")
                {
                    EventReceiver.TriggerEvent("SkillName", cell.AsString());
                }
            }
        }
    }

    void OnNpcImageLoaded(string path, object texture, object param)
    {
        if (texture != null && texture is Texture2D)
        {
            EventReceiver.TriggerEvent("NPCImage", texture as Texture2D);
        }
    }

    void VisitButtonHandler(object param)
    {
        CleanUp();

        ZoneMap.Instance.CloseMap();
    }

    void CloseButtonHandler(object param)
    {
        CleanUp();
    }

    /// <summary>
    /// Removes both handlers registered in OnLayoutLoaded so that button events stop reaching this
    /// instance.
    /// </summary>
    void CleanUp()
    {
        EventReceiver.UnregisterEvent(mVisitEvent);
        EventReceiver.UnregisterEvent(mCloseEvent);
    }

}
