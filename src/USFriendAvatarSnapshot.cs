/*
 * Shows a portrait of another player's avatar in a picture widget. A portrait already cached in
 * JournalFriendsServices is shown at once. Otherwise an avatar is assembled away from the scene
 * with AvatarAssetsLoader and dressed in one of three outfits: the clothing passed in, the items
 * fetched for the player's outfit, or a fresh default Outfit when IDs are missing or the fetch
 * fails. The first portrait update shows the picture, caches it by avatar oid for later calls, and
 * destroys the assembled avatar object. Camera position and the placement counter are static, so
 * they are shared by every instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds AvatarAssets wearing the backup Outfit and Take it's Portrait Photo and draws it into the Widget Provided.
/// </summary>
// USFriendAvatarSnapshot
// Took over the widget specified to take a portrait snapshot of the avatar being given to it.
public class USFriendAvatarSnapshot : UIScript
{
    public enum TextureSize
    {
        Small = 128,
        Medium = 256,
        Large = 512,
        HQ = 1024
    }

    /// <summary>
    /// Set in _AvatarLoaded and read by the later dressing and portrait callbacks, so only one load
    /// per instance is tracked at a time.
    /// </summary>
    AvatarAssets mAvatarAssets;
    /// <summary>
    /// Grows with each load so every assembled avatar gets a different x position; the third load,
    /// for example, is placed at (30, 1500, 0).
    /// </summary>
    static int mCount;

    UIPicture mRenderWidget;
    /// <summary>
    /// Static, so setting CameraPosition on any instance changes it for all instances.
    /// </summary>
    static AvatarAssets.SnapshotCameraPosition mCameraPosition = AvatarAssets.SnapshotCameraPosition.Face;
    TextureSize mTextureSize = TextureSize.Medium;

    public UIPicture renderWidget
    {
        get { return mRenderWidget; }
    }

    public int Page { set; get; }

    public TextureSize textureSize
    {
        get { return mTextureSize; }
        set { mTextureSize = value; }
    }

    public AvatarAssets.SnapshotCameraPosition CameraPosition
    {
        get
        {
            return mCameraPosition;
        }
        set
        {
            mCameraPosition = value;
        }
    }

    public override void OnInit ()
    {
        // The script removes itself unless it sits on a parented widget whose exact type is
        // UIPicture.
        if (owner == null || owner.parent == null || owner.GetType() != typeof(UIPicture))
        {
            Debugger.LogError("USAvatarSnapshot: Adding to wrong type of Widget" + (owner != null ? owner.name : string.Empty));
            DestroySelf();
            return;
        }

        base.OnInit();
    }

    public void TakeSnapShot (GSFPlayerAvatar pAvatar, List<GSFPlayerItem> clothing)
    {
        if (pAvatar == null || owner == null)
        {
            return;
        }

        UIPicture widget = owner as UIPicture;
        // The rectangle is the picture's offset from its parent plus its size, as in the other
        // snapshot script; with left edges at 120 and 100, xPos is 20.
        int xPos = (int)Mathf.Abs(widget.subRegion.calculatedLeft - owner.parent.region.calculatedLeft);
        int yPos = (int)Mathf.Abs(widget.subRegion.calculatedTop - owner.parent.region.calculatedTop);
        int width = (int)widget.subRegion.calculatedWidth;
        int height = (int)widget.subRegion.calculatedHeight;

        TakeSnapShot(pAvatar, new Rect(xPos, yPos, width, height), clothing);
    }

    public void TakeSnapShot (GSFPlayerAvatar pAvatar, TextureSize pTexSize, int pPage, List<GSFPlayerItem> clothing)
    {
        // Page is recorded before the snapshot starts.
        Page = pPage;
        TakeSnapShot(pAvatar, pTexSize, clothing);
    }

    public void TakeSnapShot (GSFPlayerAvatar pAvatar, TextureSize pTexSize, List<GSFPlayerItem> clothing)
    {
        if (pAvatar == null)
        {
            return;
        }

        // The size is stored first, then the widget-measuring overload builds the rectangle.
        textureSize = pTexSize;
        TakeSnapShot(pAvatar, clothing);
    }

    public void TakeSnapShot (GSFPlayerAvatar pAvatar, Rect pRect, List<GSFPlayerItem> clothing)
    {
        if (pAvatar == null || pAvatar.avatar == null || pAvatar.avatar.model == null)
        {
            return;
        }

        if (mRenderWidget == null)
        {
            mRenderWidget = owner as UIPicture;
        }

        // A cached portrait ends the call immediately, so no avatar is assembled and no callbacks
        // run.
        Texture2D friendshot = JournalFriendsServices.Instance.GetFriendAvatarSnapshot(pAvatar.oid);
        if (friendshot != null)
        {
            mRenderWidget.texture = friendshot;
            mRenderWidget.visible = true;
            return;
        }

        mCount++;
        var loader = new AvatarAssetsLoader();
        loader.layer = RaycastLayer.Avatar;
        loader.assembleLocation = new Vector3(10 * mCount, 1500, 0);
        loader.avatarOnly = true;
        // The clothing list is passed through to _AvatarLoaded as its param argument.
        loader.LoadAvatar(pAvatar, _AvatarLoaded, clothing);
    }

    void _AvatarLoaded (AvatarAssets avatarAssets, object param)
    {
        if (avatarAssets == null)
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, Localization.Instance.Get("LOC_Error"), Localization.Instance.Get("LOC_FriendAvatarAssetsFailed"));
            Debugger.LogError("USFriendAvatarSnapshot, No AvatarAssets");
            return;
        }

        mAvatarAssets = avatarAssets;
        mRenderWidget.texture = avatarAssets.portraitTexture;

        avatarAssets.snapshotCameraPosition = CameraPosition;
        // Camera position and update callback are set before dressing starts, so later portrait
        // updates come back to this script.
        avatarAssets.SetSelfPortraitUpdateCallback(OnRenderTextureUpdate);

        // Without a player ID or outfit ID the outfit cannot be fetched, so the avatar is dressed
        // in a fresh default Outfit.
        if (avatarAssets.gsfPlayerAvatar.playerID == null || avatarAssets.gsfPlayerAvatar.playerAvatarOutfitId == null)
        {
            FinishExecution();
        }
        else
        {
            List<GSFPlayerItem> clothing = (List<GSFPlayerItem>)param;

            if (clothing != null)
            {
                DressAvatar(clothing);
            }
            else
            {
                // The fetch finishes in OnItemsLoaded, or in OnItemsError, which falls back to the
                // default outfit.
                DressAvatarManager.Instance.GetAvatarOutFitItems(avatarAssets.gsfPlayerAvatar.playerAvatarOutfitId, avatarAssets.gsfPlayerAvatar.playerID, OnItemsLoaded, OnItemsError);
            }
        } 
    }

    // be sure to set the UI elements in the callback
    void OnRenderTextureUpdate (Texture2D texture)
    {
        // The texture argument is ignored; the portrait texture held by the assets is used and
        // cached under the avatar's oid.
        mRenderWidget.texture = mAvatarAssets.portraitTexture;
        mRenderWidget.visible = true;
        JournalFriendsServices.Instance.AddAvatarSnapshot(mAvatarAssets.gsfPlayerAvatar.oid, mAvatarAssets.portraitTexture);
        UnityEngine.Object.Destroy(mAvatarAssets.avatarGameObj);
        DressAvatarManager.Instance.UnloadAttire(mAvatarAssets.avatarGameObj,true);
    }

    void FinishExecution ()
    {
        // A freshly initialised Outfit gives the avatar default clothing.
        mAvatarAssets.currentlyWorn = new Outfit();
        mAvatarAssets.currentlyWorn.Init();

        DressAvatarManager.Instance.DressAttire(mAvatarAssets.avatarGameObj, mAvatarAssets.currentlyWorn.Clothes, true, mAvatarAssets.gsfPlayerAvatar.playerID);
    }

    void OnItemsLoaded (GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // The response body is cast to the outfit-items response, whose item list is then worn.
        GSFGetOutfitItemsSvc.GSFResponse responses = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
        DressAvatar(responses.outfitItems);
    }

    void DressAvatar (List<GSFPlayerItem> outfitItems)
    {
        mAvatarAssets.currentlyWorn = new Outfit();
        mAvatarAssets.currentlyWorn.Init();

        foreach (GSFPlayerItem gpi in outfitItems)
        {
            // Asset maps are shared through AssetCache: an item that has a non-empty map stores
            // it, and one without a map takes the cached map for its oid.
            if (gpi.item != null && gpi.item.oid != null)
            {
                if (gpi.item.assetMap != null && gpi.item.assetMap.Count > 0)
                {
                    AssetCache.Instance.Add(gpi.item.oid, gpi.item.assetMap);
                }
                else
                {
                    gpi.item.assetMap = AssetCache.Instance.Find(gpi.item.oid);
                }
            }
            // Every item is put in its slot, including items with no item data or oid.
            mAvatarAssets.currentlyWorn.SetClothing(gpi.slotId, gpi);
        }

        DressAvatarManager.Instance.DressAttire(mAvatarAssets.avatarGameObj, mAvatarAssets.currentlyWorn.Clothes, true, mAvatarAssets.gsfPlayerAvatar.playerID);
    }

    void OnItemsError (GSFSession pSession, GSFErrorMessage pError, GSFRequestMessage request, params object[] viewContext)
    {
        FinishExecution();
    }
}
