/*
 * Fills a picture widget with an avatar portrait. TakeSnapShot and TakeRegistrationSnapShot look
 * up the avatar's index in AvatarManager and request assets for that single index. When the assets
 * arrive, _AvatarLoaded shows the stored portrait, registers OnRenderTextureUpdate for later
 * self-portrait frames, and starts a self-portrait camera. The camera's object name is kept so
 * OnDestroy can find and destroy that camera. The script removes itself in OnInit unless it sits
 * on a parented widget whose exact type is UIPicture.
 */
using System.Collections.Generic;
using UnityEngine;

// USAvatarSnapshot
// Took over the widget specified to take a portrait snapshot of the avatar being given to it.
public class USAvatarSnapshot : UIScript
{
    public enum TextureSize
    {
        Small = 128,
        Medium = 256,
        Large = 512,
        HQ = 1024
    }

    const float AvatarDisplacement = 2.0f;

    // For rendering
    const float CameraDistance = 30.1f;
    const float CameraHeight = 0.3f;

    const float CameraAspect = 0.78f;
    const float CameraOrthoSize = 0.33f;
    const float CameraNear = 0.1f;
    const float CameraFar = 50.0f;

    /// <summary>
    /// Filled lazily from the owner on the first snapshot call; _AvatarLoaded writes to it in
    /// preference to RenderTextureWidget.
    /// </summary>
    UIPicture mRenderWidget;
    public UIRenderTexture RenderTextureWidget;

    TextureSize mTextureSize = TextureSize.Medium;
    /// <summary>
    /// Name returned by StartSelfPortraitCamera; empty until an avatar has loaded, and OnDestroy
    /// then has nothing to clean up.
    /// </summary>
    string cameraObjname;

    public UIPicture renderWidget
    {
        get { return mRenderWidget; }
    }

    public TextureSize textureSize
    {
        get { return mTextureSize; }
        set { mTextureSize = value; }
    }

    public override void OnInit ()
    {
        // The exact-type comparison rejects subclasses of UIPicture; a parent is required because
        // TakeSnapShot measures the picture against its parent region.
        if (owner == null || owner.parent == null || owner.GetType() != typeof(UIPicture))
        {
            Debugger.LogError("USAvatarSnapshot: Adding to wrong type of Widget" + (owner != null ? owner.name : string.Empty));
            DestroySelf();
            return;
        }

        base.OnInit();
    }

	public override void OnDestroy()
	{
		base.OnDestroy();
		
		if( !string.IsNullOrEmpty(cameraObjname) )
		{
			// The camera is found again by name, so it is destroyed only while an object with that
			// name still exists in the scene.
			GameObject cameraObj = GameObject.Find( cameraObjname );
			
			if(cameraObj!=null)
			{
				GameObject.Destroy(cameraObj);
			}
		}
	}
	
    public void TakeSnapShot (GSFPlayerAvatar pAvatar)
    {
        if (pAvatar == null)
        {
            return;
        }

        UIPicture widget = owner as UIPicture;
        // The offset is taken as an absolute value, so the rectangle position does not depend on
        // which edge lies further out. For example, a picture at left 120 inside a parent at left
        // 100 gives xPos 20.
        int xPos = (int)Mathf.Abs(widget.subRegion.calculatedLeft - owner.parent.region.calculatedLeft);
        int yPos = (int)Mathf.Abs(widget.subRegion.calculatedTop - owner.parent.region.calculatedTop);
        int width = (int)widget.subRegion.calculatedWidth;
        int height = (int)widget.subRegion.calculatedHeight;

        TakeSnapShot(pAvatar, new Rect(xPos, yPos, width, height));
    }

    public void TakeSnapShot (GSFPlayerAvatar pAvatar, TextureSize pTexSize)
    {
        if (pAvatar == null)
        {
            return;
        }

        // The size is stored on the script before delegating, so it stays set for later snapshots
        // too.
        textureSize = pTexSize;
        TakeSnapShot(pAvatar);
    }

    public void TakeSnapShot (GSFPlayerAvatar pAvatar, Rect pRect)
    {
        if (pAvatar == null || pAvatar.avatar == null || pAvatar.avatar.model == null)
        {
            return;
        }

        // The owner is captured here rather than in OnInit, so a widget assigned externally
        // beforehand is kept.
        if (mRenderWidget == null && owner is UIPicture)
        {
            mRenderWidget = owner as UIPicture;
        }
        if (RenderTextureWidget == null && owner is UIRenderTexture)
        {
            RenderTextureWidget = owner as UIRenderTexture;
        }
		
        int index = AvatarManager.Instance.FindGSFPlayerAvatarIndex(pAvatar.oid);
        // Passing the same index as both start and end requests exactly one avatar's assets; the
        // result arrives later in _AvatarLoaded.
        AvatarManager.Instance.GetAvatarAssetsInRange( new AvatarManager.LoadAvatarAssetsListCallback(_AvatarLoaded), index, index , null );
    }
	
	/// <summary>
	/// Performs the same load as the rectangle overload, starting from the avatar alone.
	/// </summary>
	public void TakeRegistrationSnapShot(GSFPlayerAvatar pAvatar)
	{
		if (pAvatar == null || pAvatar.avatar == null || pAvatar.avatar.model == null)
		{
			return;
		}

		if (mRenderWidget == null && owner is UIPicture)
		{
			mRenderWidget = owner as UIPicture;
		}
		if (RenderTextureWidget == null && owner is UIRenderTexture)
		{
			RenderTextureWidget = owner as UIRenderTexture;
		}
		
		int index = AvatarManager.Instance.FindGSFPlayerAvatarIndex(pAvatar.oid);
		AvatarManager.Instance.GetAvatarAssetsInRange( new AvatarManager.LoadAvatarAssetsListCallback(_AvatarLoaded), index, index , null );
	}	

    void _AvatarLoaded (List<AvatarAssets> avatarsLoaded, object param)
    {
        // On an empty result a warning dialog is shown and no camera is started, so cameraObjname
        // stays unset.
        if (avatarsLoaded.Count <= 0)
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, Localization.Instance.Get("LOC_Error"), Localization.Instance.Get("LOC_AvatarAssetsFailed"));
			Debugger.LogError("USAvatarSnapshot, No AvatarAssets");
            return;
        }
		// Only the first loaded avatar is used; the stored portrait is shown straight away, before
		// any fresh camera frame exists.
		if (mRenderWidget != null)
		{
		    mRenderWidget.texture = avatarsLoaded[0].portraitTexture;
		}
		else if (RenderTextureWidget != null)
		{
		    RenderTextureWidget.texture = avatarsLoaded[0].selfPortrait;
		}

		AvatarAssets avatarAssets = avatarsLoaded[0];
		
		// set the update callback to take the resulting texture and put it in the widget (UIRenderWidget)

		avatarAssets.SetSelfPortraitUpdateCallback( new AvatarAssets.OnSelfPortraitUpdate( OnRenderTextureUpdate ) );
		
		// The update callback is registered before the camera starts, so no rendered frame is
		// missed.
		cameraObjname = avatarAssets.StartSelfPortraitCamera();
    }

    // be sure to set the UI elements in the callback
    void OnRenderTextureUpdate(Texture2D texture)
    {
		// Frames always go to the picture widget, even when the first image was put in
		// RenderTextureWidget.
		mRenderWidget.texture = texture;
    }
}
