/*
 * Makes sure the player's avatar list and the active avatar's assets are loaded. Begin fetches the
 * list from the server if it is missing. If the list exists but no _List_Of_Avatars object is in
 * the scene, it goes straight to loading assets; otherwise it ends. After the list arrives, asset
 * maps are cached and, in free play mode, each avatar is converted to free play dressing. Step2
 * runs once every conversion has reported back.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadAvatarsCommand : QueueableObject
{
    /// <summary>
    /// Counts finished conversions, successful or not. Step2 runs when this reaches the avatar
    /// count, so with 3 avatars the third callback triggers it.
    /// </summary>
    private int mUpdateToFreeAvatarCount;
    private int mUpdateToFreeAvatarExpected;

    public LoadAvatarsCommand()
    {
    }

    public override void Begin()
    {
        if (AvatarManager.Instance.GSFPlayerAvatars == null)
        {
            AvatarManager.Instance.LoadGSFPlayerAvatars(LoadedAvatarsHandler, LoadAvatarsError);
        }
        else if (GameObject.Find("_List_Of_Avatars") == null)
        {
            Step2();
        }
        else
        {
            End();
        }
    }

    protected void LoadedAvatarsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetAvatarsSvc.GSFResponse msg = (GSFGetAvatarsSvc.GSFResponse)response.Body;
        AvatarManager.Instance.GSFPlayerAvatars = msg.avatars;

        mUpdateToFreeAvatarCount = 0;
        mUpdateToFreeAvatarExpected = msg.avatars.Count;

        foreach (var pa in msg.avatars)
        {
            var avatar = pa.avatar;
            if (avatar.assetMap != null && avatar.assetMap.Count > 0)
            {
                AssetCache.Instance.Add(avatar.oid, avatar.assetMap);
            }

            // In free play mode Step2 waits on these per-avatar callbacks; with no avatars none
            // arrive and Step2 is called directly below.
            if (GameSettings.isFreePlayMode) //only deal with dressing if player is in freemode
            {
                new UpdateDressingToFreePlay(ClientManager.Instance.player.oid, pa, OnUpdateToFreeAvatar, OnUpdateToFreeAvatarFail);
            }
        }

        if (!GameSettings.isFreePlayMode || msg.avatars.Count == 0)
        {
            Step2();
        }
    }

    private void OnUpdateToFreeAvatar()
    {
        mUpdateToFreeAvatarCount++;
        if (mUpdateToFreeAvatarCount >= mUpdateToFreeAvatarExpected)
        {
            Step2();
        }
    }

    private void OnUpdateToFreeAvatarFail()
    {
        Debugger.LogError("UpdateDressingToFreePlay failed");
        mUpdateToFreeAvatarCount++;
        if (mUpdateToFreeAvatarCount >= mUpdateToFreeAvatarExpected)
        {
            Step2();
        }
    }

    protected void LoadAvatarsError(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("LoadAvatarsError");
        // A failed list request still loads the active avatar's assets so the command can end.
        Step2();
    }

    /// <summary>
    /// Ends the command only after the active avatar's assets are loaded.
    /// </summary>
    public void Step2()
    {
        AvatarManager.Instance.LoadAvatarAssets(ClientManager.Instance.player.activePlayerAvatar, LoadedCurrentAvatar);
    }

    private void LoadedCurrentAvatar(List<AvatarAssets> currAvatar, object param)
    {
        End();
    }
}
