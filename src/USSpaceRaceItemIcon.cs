/*
 * Shows the collectible item's icon for the active multiplayer quest. It takes the first Item
 * entry whose Item_Asset contains "coll", appends ".icon.png", finds that asset in the quest
 * template's asset map, and loads it as the picture's texture; a failed download is logged.
 */
using UnityEngine;
using System.Collections.Generic;

public class USSpaceRaceItemIcon : UIScript 
{
    UIPicture mOwner;

    public override void OnInit()
    {
        mOwner = owner as UIPicture;
        QuestBase quest = QuestManager.Instance.GetActiveQuest(QuestType.Multiplayer);
        List<TreeNode> items = quest.jsonData.FindChildGroup("Item");
        string assetToCheck = string.Empty;
        foreach (TreeNode i in items)
        {
            if (i.FindChild("Item_Asset") != null)
            {
                assetToCheck = i.FindChild("Item_Asset").AsString();
                // If no name contains "coll", assetToCheck keeps the last Item_Asset seen, without
                // the suffix, and the lookup below uses that.
                if (assetToCheck.Contains("coll"))
                {
                    assetToCheck += ".icon.png";
                    break;
                }
            }
        }

        if (string.IsNullOrEmpty(assetToCheck))
        {
            Debugger.LogError("Item_Asset not found in item JSON");
            return;
        }

        GSFAsset item = CMSAssetHelper.GetAssetFromAssetMap(quest.template.assetMap, assetToCheck);
        if (item != null)
        {
            DownloadManager.LoadAsset(item, IconLoaded, typeof(Texture2D), null, false, false, ErrorHandler);
        }
        else
        {
            Debug.LogError("Failed to find asset " + assetToCheck);
        }
    }

    private void IconLoaded(string path, System.Object t, System.Object param)
    {
        mOwner.texture = t as Texture2D;
    }

    private void ErrorHandler(string path, System.Object decal, System.Object param)
    {
        Debugger.LogError("Could not download the task item icon for SpaceRace - check item JSON");             
    }
}
