/*
 * Downloads the looking-for-group decal texture for a multiplayer quest and stores it on the
 * quest. The "Lfg_decal" value in the quest's JSON data names an asset in the quest template's
 * asset map. A missing JSON tree, a download error and a success all end the command.
 */
using UnityEngine;

public class LoadLFGDecal : QueueableObject
{
    private MultiplayerQuest mQuest;

    public LoadLFGDecal(MultiplayerQuest quest)
    {
        mQuest = quest;
    }

    public override void Begin()
    {
        // Without JSON data there is no decal name to look up, so the command ends with a warning.
        if (mQuest.jsonData == null)
        {
            Debugger.LogWarning("LoadLFGDecal - JSON data not loaded");
            End();
            return;
        }

        var decalNode = mQuest.jsonData.FindChild("Lfg_decal", false);
        // The decal node's string value is the key used to pick the asset from the template's
        // asset map.
        var decalAsset = CMSAssetHelper.GetAssetFromAssetMap(mQuest.template.assetMap, decalNode.AsString());
        DownloadManager.LoadAsset(decalAsset, HandleDecalLoaded, typeof(Texture2D), null, false, false, HandleError);
    }

    private void HandleDecalLoaded(string path, object decal, object param)
    {
        mQuest.lfgDecal = decal as Texture2D;
        End();
    }

    private void HandleError(string path, object decal, object param)
    {
        Debugger.LogError("LoadLFGDecal - couldn't download decal");
        End();
    }
}
