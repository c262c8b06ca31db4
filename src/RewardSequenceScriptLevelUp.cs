/*
 * Fills a level-up reward window with data fetched from the server for the player's current level.
 * StartScript sends the request. SuccessCallback starts the downloads for text and icon assets,
 * may show the share button, and then returns control at once through mCallback. The two download
 * callbacks fill the window later: OnTextureLoaded sizes each icon into its numbered slot, and
 * DownloadedList sets the tooltips and the coin text. On a request error, the error is logged and
 * the window still continues.
 */
using UnityEngine;

/* 
 * RewardSequenceScriptLevelUp class, 
 * a program (script) that is loaded from the reward sequence
 * this base script should be derived off when creating new scripts
 * the script will be loaded at runtime from the Reward Sequence editor
 *
 * This script is the script for level-up reward menus, it populates
 * the menu with data obtained from the server
 */


public class RewardSequenceScriptLevelUp : RewardSequenceBaseScript
{
    /// <summary>
    /// Static, so it is shared by every instance; it limits the level-up share to one post until
    /// the next time the share button is set up.
    /// </summary>
    private static bool openGraphMessageSent = false;
    private EventDelegate mShareButtonHandler;
    private int level;
    // Constructor
    public RewardSequenceScriptLevelUp()
    {

    }

    public override void StartScript(string root, Callback callback)
    {
        base.StartScript(root, callback);
        // Reset before each request; it becomes true only if the response contains at least one
        // icon asset.
        RewardSequenceManager.Instance.hasLevelUpAssets = false;
        level = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.LEVEL);
        // The level is narrowed to short for the request, and the same value is later compared in
        // OnShareButtonPressed.
        ClientManager.Instance.UserServiceCall(GSFUserMessageTypes.GET_REQUIRED_EXPERIENCE,
            new GSFGetRequiredExperienceSvc.GSFRequest((short)level), SuccessCallback, ErrorCallback);
    }

    private void SuccessCallback(GSFSession session, GSFResponseMessage message, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetRequiredExperienceSvc.GSFResponse response = (GSFGetRequiredExperienceSvc.GSFResponse)message.Body;

        foreach (string key in response.playerExperienceLevel.assetMap.Keys)
        {
            foreach (GSFAsset asset in response.playerExperienceLevel.assetMap[key])
            {
                if (asset.assetTypeName == "Text")
                {
                    // Text assets are parsed as TreeNode and handled by DownloadedList.
                    DownloadManager.LoadAsset(asset, DownloadedList, typeof(TreeNode));
                }
                if (asset.assetTypeName == "Icon")
                {
                    // The asset is passed as the callback parameter, so OnTextureLoaded can read
                    // its resource name and choose a slot.
                    DownloadManager.LoadAsset(asset, OnTextureLoaded, typeof(Texture2D), asset, true, false, OnTextureError);
                    RewardSequenceManager.Instance.hasLevelUpAssets = true;
                    // On that host only, each icon asset shows the share button, registers its
                    // click handler and clears the sent flag.
                    if (GameSettings.host == Host.facebook)
                    {
                        UIWidget shareBtn = UIManager.Instance.root.FindWidget("ExternalSiteShareBtn", true);

                        shareBtn.visible = true;
                        mShareButtonHandler = new EventDelegate();
                        mShareButtonHandler.eventName = "ShareButtonPressed: Click";
                        mShareButtonHandler.callback = OnShareButtonPressed;
                        EventReceiver.RegisterEvent(mShareButtonHandler);

                        openGraphMessageSent = false;
                    }
                }
            }
        }
        // Called without waiting for the downloads, so the window can appear before its images and
        // texts arrive.
        mCallback();
    }

    private void OnTextureLoaded(string path, object texture, object param)
    {
        Texture2D mPicture = texture as Texture2D;
        if (mPicture == null)
        {
            return;
        }

        GSFAsset asset = param as GSFAsset;
        if (asset == null)
        {
            return;
        }

        UIWidget mContainer = UIManager.Instance.root.FindWidget(mRoot);
        if (mContainer == null)
        {
            return;
        }

        //Using name to help recognize which of the images this callback is for
        int tempSlot = 1;
        // Picks the slot from the resource name: a name containing 2.png goes to slot 2, one
        // containing 3.png to slot 3, and any other name to slot 1.
        if (asset.resName.Contains("2.png"))
        {
            tempSlot = 2;
        }
        else if (asset.resName.Contains("3.png"))
        {
            tempSlot = 3;
        }

        UIPicture mTempImage = mContainer.FindWidget("ItemGraphicTemp" + tempSlot) as UIPicture;
        if (mTempImage == null)
        {
            return;
        }

        USResizableOwner mOwner = (mContainer.FindWidget("LevelUPWrapper")).GetScript<USResizableOwner>();

        if (mOwner == null)
        {
            return;
        }

        USResizableOwner.OwnerWidget childWidgetOwner = mOwner.GetOwnerWidget(mTempImage);

        float textureToWindowScale = 1.0f;

        // The texture is scaled to the slot's width. The factor stays 1 when the widths are
        // already equal.
        if (mPicture.width - mTempImage.region.calculatedWidth != 0)
        {
            textureToWindowScale = mTempImage.region.calculatedWidth / mPicture.width;
        }
        float offset = 0.0f;

        //Adjusting vertical offset just in case the aspect ratio was different (not proportional to the container). By default the controls aligned to the top
        if (mPicture.height - mTempImage.region.calculatedHeight != 0)
        {
            // Centres the scaled image vertically in the slot. For example, a slot 100 high
            // showing an image scaled to 60 high gets an offset of 20.
            offset = (mTempImage.region.calculatedHeight - (mPicture.height * textureToWindowScale)) / 2;
        }

        childWidgetOwner.mOriginalRect = new Rect(mTempImage.region.calculatedLeft, mTempImage.region.calculatedTop + offset, mPicture.width * textureToWindowScale, mPicture.height * textureToWindowScale);
        childWidgetOwner.mSavedRect = new Rect(mTempImage.region.calculatedLeft, mTempImage.region.calculatedTop + offset, mPicture.width * textureToWindowScale, mPicture.height * textureToWindowScale);

        mTempImage.relativeRect = new Rect(mTempImage.relativeRect.x, mTempImage.relativeRect.y + offset, mPicture.width * textureToWindowScale, mPicture.height * textureToWindowScale);
        // Stores the owner widget's position as a fraction of its parent's size, so the resizable
        // owner can keep its placement when the window resizes.
        childWidgetOwner.positionPercentage = new Vector2(childWidgetOwner.mOwner.relativeRect.xMin / childWidgetOwner.mOwner.parent.relativeRect.width, childWidgetOwner.mOwner.relativeRect.yMin / childWidgetOwner.mOwner.parent.relativeRect.height);

        mTempImage.texture = mPicture;
        mTempImage.SetDirty();
    }

    private void OnTextureError(string path, object asset, object param)
    {
        Debug.LogError("Error downloading UIPicture: " + path);
    }

    private void ErrorCallback(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.LogError(error.ResultCode);
        // The sequence continues even without server data, leaving the window's placeholders as
        // they are.
        mCallback();
    }

    private void DownloadedList(string path, object treenode, object param)
    {
        TreeNode actualTreenode = treenode as TreeNode;

        // Each child node in turn sets the tooltip of the next slot, starting at ItemGraphicTemp1.
        int tempSlot = 1;
        foreach (TreeNode node in actualTreenode.children)
        {
            UIWidget mContainer = UIManager.Instance.root.FindWidget(mRoot);
            UIPicture mTempImage = mContainer.FindWidget("ItemGraphicTemp" + tempSlot) as UIPicture;
            mTempImage.tooltip = node.AsString();
            mTempImage.SetDirty();
            ++tempSlot;
        }
        // The coin amount comes from RewardSequenceAsyncManager, not from the downloaded list.
        UITextArea text = UIManager.Instance.root.FindWidget("Reward 2 Text") as UITextArea;
        text.text = RewardSequenceAsyncManager.Instance.levelUpCoins.ToString();
        text.SetDirty();
    }

    private void OnShareButtonPressed(object param)
    {
        if (mShareButtonHandler != null)
        {
            EventReceiver.UnregisterEvent(mShareButtonHandler);
        }

        // Shares only when the player's level is one above the manager's xpLevel, and only once
        // per setup of the share button.
        if (RewardSequenceManager.Instance.xpLevel + 1 == level && !openGraphMessageSent)
        {
            FacebookAPI.shareOpenGraph("Player Level " + level, true);
            openGraphMessageSent = true;
        }

        EventReceiver.TriggerEvent("CloseExternalSiteShareBtn", null);
    }
}
