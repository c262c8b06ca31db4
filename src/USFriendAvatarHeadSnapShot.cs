/*
 * Renders a player's avatar into the owning picture widget. TakeSnapShot first checks the friend
 * center's snapshot cache by avatar oid. On a miss it loads the avatar offscreen, sets the
 * portrait camera and fetches the player's details to dress it. When the portrait texture updates,
 * the picture shows it, the texture is cached and the loaded avatar object is destroyed.
 */
using UnityEngine;

public class USFriendAvatarHeadSnapShot : UIScript
{
	public	enum			TextureSize
	{
		Small = 128,
		Medium = 256,
		Large = 512,
		HQ = 1024,
	}
	
    /// <summary>
    /// Static, so each load across all instances gets its own offset; the third load assembles at x
    /// = 30.
    /// </summary>
    private static int                      mCount;
    /// <summary>
    /// Also static: setting CameraPosition on any instance changes it for every instance and for
    /// later loads.
    /// </summary>
    private static AvatarAssets.SnapshotCameraPosition  mCameraPosition = AvatarAssets.SnapshotCameraPosition.Body;
	private AvatarAssets                    mAvatarAssets;
    private UIPicture                       mRenderWidget;
	private TextureSize						mTextureSize = TextureSize.Medium;

    public  TextureSize textureSize
    {
        get
        {
            return mTextureSize;
        }
        
        set
        {
            mTextureSize = value;
        }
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
	
	
	public override void OnInit()
	{

        // Only a UIPicture with a parent is accepted, because the texture is written to it and the
        // region math reads the parent; otherwise the script removes itself.
        if (owner == null || owner.parent == null || owner.GetType() != typeof(UIPicture))
        {
            Debugger.LogError("USAvatarSnapshot: Adding to wrong type of Widget" + (owner != null ? owner.name : string.Empty));
            DestroySelf();
            return;
        }
        base.OnInit();
	}
	
	public void TakeSnapShot(GSFPlayerAvatar pAvatar)
	{
		
        if (pAvatar == null)
        {
            return;
        }
        UIPicture picture = owner as UIPicture;
        // Offsets of the picture's subregion from its parent; e.g. left edges at 140 and 100 give
        // left 40.
        int left = (int)Mathf.Abs(picture.subRegion.calculatedLeft - owner.parent.region.calculatedLeft);
        int top = (int)Mathf.Abs(picture.subRegion.calculatedTop - owner.parent.region.calculatedTop);
        int width = (int)picture.subRegion.calculatedWidth;
        int height = (int)picture.subRegion.calculatedHeight;
        TakeSnapShot(pAvatar, new Rect(left, top, width, height));
	}

    public void TakeSnapShot(GSFPlayerAvatar pAvatar, TextureSize pTexSize)
    {
        if (pAvatar == null)
        {
            return;
        }
		// The size is stored before the snapshot is taken.
		textureSize = pTexSize;
		TakeSnapShot (pAvatar);
    }
	
    public void TakeSnapShot(GSFPlayerAvatar pAvatar, Rect pRect)
    {
        if (pAvatar == null || pAvatar.avatar == null || pAvatar.avatar.model == null)
        {
            return;
        }
        if (mRenderWidget == null)
        {
            mRenderWidget = owner as UIPicture;
        }
        // A cache hit shows the texture at once and skips loading; the layer is raised only on
        // this path.
        Texture2D t = SuggestFriendCenterGUI.Instance.GetFriendAvatarSnapshot(pAvatar.oid);
        if(t != null )
        {
            mRenderWidget.texture = t;
            mRenderWidget.visible = true;
            mRenderWidget.layer = 100;
            return;
        }
        ++mCount;
        AvatarAssetsLoader loader = new AvatarAssetsLoader();
        loader.layer = RaycastLayer.Avatar;
        // Each avatar is assembled at height 1500, with x spread by the counter to keep it away
        // from the scene and from other loads.
        loader.assembleLocation = new Vector3(10f * mCount, 1500, 0);
        loader.LoadAvatar(pAvatar, _AvatarLoaded, null);
    }

    private void _AvatarLoaded(AvatarAssets avatarAssets, object param)
    {
        // On a failed load the player is warned and nothing is rendered.
        if (avatarAssets == null)
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, Localization.Instance.Get("LOC_Error"),
                                             Localization.Instance.Get("LOC_FriendAvatarAssetsFailed"));
            Debugger.LogError("USFriendAvatarSnapshot, No AvatarAssets");
            return;
        }
        mAvatarAssets = avatarAssets;
        // The portrait texture is assigned now; the update callback delivers later renders.
        mRenderWidget.texture = avatarAssets.portraitTexture;
        avatarAssets.snapshotCameraPosition = CameraPosition;
        avatarAssets.SetSelfPortraitUpdateCallback(OnRenderTextureUpdate);

        PlayerInfoCache.Instance.GetPlayerDetails(avatarAssets.gsfPlayerAvatar.playerID, OnItemsLoaded);
    }

    private void OnRenderTextureUpdate(Texture2D texture)
    {
        mRenderWidget.texture = texture;
        mRenderWidget.visible = true;
        // Cached under the avatar oid, the same key TakeSnapShot looks up.
        SuggestFriendCenterGUI.Instance.AddAvatarSnapshot(mAvatarAssets.gsfPlayerAvatar.oid, texture);
        // The offscreen avatar is destroyed once a texture has been captured.
        Object.Destroy(mAvatarAssets.avatarGameObj);
    }

    private void OnItemsLoaded(GSFOID inPlayerID, GSFOtherPlayerDetails playerDetails, params object[] parameters)
    {

        // A fresh outfit is built from the player's clothing before dressing.
        mAvatarAssets.currentlyWorn = new Outfit();
        mAvatarAssets.currentlyWorn.Init();
        if (playerDetails.clothing != null)
        foreach (var playerItem in playerDetails.clothing)
        {
            // An item's asset map fills the shared cache when present; an item without one takes
            // its map from the cache by item oid.
            if (playerItem.item.assetMap != null && playerItem.item.assetMap.Count > 0)
            {
                AssetCache.Instance.Add(playerItem.item.oid, playerItem.item.assetMap);
            }
            else
            {
                playerItem.item.assetMap = AssetCache.Instance.Find(playerItem.item.oid);
            }
            mAvatarAssets.currentlyWorn.SetClothing(playerItem.slotId, playerItem);
        }
        
        // Dressing replaces whatever the avatar wore before.
        DressAvatarManager.Instance.DressAttire(mAvatarAssets.avatarGameObj, mAvatarAssets.currentlyWorn.Clothes, true/* Overwrite worn clothing*/);
    }
}
