/*
 * Makes sure the global emote tree is in AvatarManager, downloading it from the config list only
 * when it is not already set. The first config asset whose name contains "PlayerEmotes" is loaded
 * as a TreeNode. Success stores it, and both success and error end the command, so the queue moves
 * on either way.
 */
using UnityEngine;
using System;

public class LoadGlobalEmotes : QueueableObject
{
    public override void Begin()
    {
        if(AvatarManager.Instance.globalEmotes == null)
        {
            //we didnt find it in cache, so load it
            foreach(GSFAsset configAsset in ClientManager.Instance.configList)
            {
                if(configAsset.resName.Contains("PlayerEmotes"))
                {
                    DownloadManager.LoadAsset(configAsset, HandleEmotesLoaded, typeof(TreeNode), null, true, false, true, null, HandleError);
                    // Returning here skips the End below; the download callback ends the command
                    // instead.
                    return;
                }
            }
        }
        // Reached when emotes are already present or no matching config asset exists.
        End();
    }

    void HandleEmotesLoaded(string path, object treeNode, object param)
    {
        AvatarManager.Instance.globalEmotes = treeNode as TreeNode;
        End();
    }

    void HandleError(string path, object asset, object param)
    {
        Debugger.LogError("Siteframe emotes failed to download!");
        // globalEmotes stays null after a failure, so the next run of this command tries the
        // download again.
        End();
    }
}
