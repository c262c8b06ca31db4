/*
 * Opens and closes the store screens for subscriptions, points and awards. Open starts an
 * asynchronous layout load, and the matching loaded callback pauses the player, registers click
 * handlers, shows the store in the HUD and builds the UI from the layout tree. Buy buttons check
 * the host and, on Steam, the overlay before forwarding to SteamStoreManager.BuyItem. The awards
 * screen drains SteamStoreManager's queues of awarded avatars and gifts, one dialog at a time.
 * CloseStoreUI reverses the opening, unregistering every recorded delegate and releasing the
 * loaded textures.
 */
using System.Collections.Generic;
using UnityEngine;

public class SteamStoreUIManager
{
    public enum StoreType
    {
        Subscription,
        Points,
        Awards
    }

    /// <summary>
    /// Layout assets loaded by Open, one per StoreType.
    /// </summary>
    private const string cSteamLayout = "UI/Layouts/Steam_Layout.txt";
    private const string cSteamPointsLayout = "UI/Layouts/Steam_eStorePoints_Layout.txt";
    private const string cSteamAwardsLayout = "UI/Layouts/WorldShop_Steam_Layout.txt";

    /// <summary>
    /// Plan chosen by the plan buttons: 0, 1 or 2 for the 1-, 6- and 12-month buttons.
    /// BuySubscription sends it as the item index.
    /// </summary>
    private int mPlanIndex = 0;
    /// <summary>
    /// Path of the loaded bumper texture, kept so RemoveTextures can unload it on close.
    /// </summary>
    private string mBumperImage = null;
    private NameAvatar mNameAvatarDlg = null;
    private AvatarGifts mAvatarGiftsDlg = null;
    /// <summary>
    /// Every delegate registered through AddEventDelegate, so CloseStoreUI can unregister all of
    /// them.
    /// </summary>
    private List<EventDelegate> mEventDelegates = new List<EventDelegate>();

    public SteamStoreUIManager()
	{
	}

    /// <summary>
    /// Only the subscription screen passes bumper through as the load parameter; the points and
    /// awards screens ignore it.
    /// </summary>
    public void Open(StoreType storetype, string bumper)
    {
        switch (storetype)
        {
            case StoreType.Subscription:
                DownloadManager.LoadAsset(cSteamLayout, OnSteamLayoutLoaded, typeof(TreeNode), bumper);
                break;
            case StoreType.Points:
                DownloadManager.LoadAsset(cSteamPointsLayout, OnSteamPointsLayoutLoaded, typeof(TreeNode), null);
                break;
            case StoreType.Awards:
                DownloadManager.LoadAsset(cSteamAwardsLayout, OnSteamAwardsLayoutLoaded, typeof(TreeNode), null);
                break;
        }
    }

    public void Close()
    {
        CloseStoreUI(null);
    }

    /// <summary>
    /// Delegates are registered before the UI is built and before the simulated click below, so
    /// that click reaches SelectPlan and the 12-month plan starts out selected.
    /// </summary>
    private void OnSteamLayoutLoaded(string path, object node, object param)
    {
        SteamStoreManager.Instance.SendGoogleAnalyticsBI("_bundles_viewed");

        RewardSequenceAsyncManager.Instance.StopSequence();
        USPausePlayer.PausePlayer();

        AddEventDelegate("SteamStoreUIClosed", CloseStoreUI, null);
        AddEventDelegate("1MonthPlanSelected", SelectPlan, 0);
        AddEventDelegate("6MonthPlanSelected", SelectPlan, 1);
        AddEventDelegate("12MonthPlanSelected", SelectPlan, 2);
        AddEventDelegate("PlanBuyButtonPressed", BuySubscription, null);

        HUDManager.Instance.ToggleSteamStore(true);
        UIManager.Instance.SerializeFrom(node as TreeNode);
        EventReceiver.TriggerEvent("12MonthPlanSelected: Click", null);

        // A non-empty bumper name is built into a texture path, for example "01" gives
        // "UI/Skins/SteamBumper01.png".
        if (param is string && !string.IsNullOrEmpty((string)param))
        {
            DownloadManager.LoadAsset("UI/Skins/SteamBumper" + (string)param + ".png",
                                      OnSteamBumperImageLoaded,
                                      typeof(Texture2D),
                                      null);
        }
    }

    /// <summary>
    /// Only a Texture2D result is kept; its path is remembered for unloading and the texture is
    /// sent to the UI through the SteamBumperImage event.
    /// </summary>
    private void OnSteamBumperImageLoaded(string path, object image, object param)
    {
        if (image != null && image is Texture2D)
        {
            mBumperImage = path;
            EventReceiver.TriggerEvent("SteamBumperImage", image as Texture2D);
        }
    }

    private void OnSteamPointsLayoutLoaded(string path, object node, object param)
    {
        SteamStoreManager.Instance.SendGoogleAnalyticsBI("_bundles_viewed");

        RewardSequenceAsyncManager.Instance.StopSequence();
        USPausePlayer.PausePlayer();

        AddEventDelegate("SteamStoreUIClosed", CloseStoreUI, null);
        AddEventDelegate("PointsBuyButtonPressed", BuyPoints, null);
        // The switch-to-subscription button is wired only in free play mode, and the same flag
        // decides whether the tell button is shown.
        if (GameSettings.isFreePlayMode)
            AddEventDelegate("SteamStoreSwitch", SwitchToSubscription, null);

        HUDManager.Instance.ToggleSteamStore(true);
        UIManager.Instance.SerializeFrom(node as TreeNode);
        EventReceiver.TriggerEvent("ShowTellButton", GameSettings.isFreePlayMode);

    }

    /// <summary>
    /// The awards screen registers no close handler; UpdateAwards calls Close itself once nothing
    /// is left to show.
    /// </summary>
    private void OnSteamAwardsLayoutLoaded(string path, object node, object param)
    {
        RewardSequenceAsyncManager.Instance.StopSequence();
        USPausePlayer.PausePlayer();

        HUDManager.Instance.ToggleSteamStore(true);
        UIManager.Instance.SerializeFrom(node as TreeNode);

        UpdateAwards();
    }

    /// <summary>
    /// Shows the next award each time it is called, and is called again whenever a naming or gift
    /// dialog finishes. Avatars come first, then gifts, and only while receivedItem is false; when
    /// neither applies, the store closes.
    /// </summary>
    private void UpdateAwards()
    {
        if (SteamStoreManager.Instance.avatars.Count > 0)
        {
            GSFPlayerAvatar avatar = SteamStoreManager.Instance.avatars.Dequeue();
            mNameAvatarDlg = new NameAvatar("root uiwidget WorldShop_Steam_Layout", "Steam", NameAvatarHandler, avatar);

            int imageIndex = -1;

            if (avatar.avatar.assetMap.ContainsKey("Images"))
            {
                List<GSFAsset> images = avatar.avatar.assetMap["Images"];

                // Icons grouped as "Inventory Icon" or "Wheel Icon" are skipped. The first other
                // image is taken, then replaced by any later one ending in "profile.png". For
                // example, [Inventory Icon, a.png, b_profile.png] ends at index 2.
                for (int index = 0; index < images.Count; index++)
                {
                    if (images[index].groupName != "Inventory Icon" && images[index].groupName != "Wheel Icon")
                    {
                        if (images[index].resName.EndsWith("profile.png") || imageIndex == -1)
                        {
                            imageIndex = index;
                        }
                    }
                }

                if (imageIndex >= 0)
                {
                    DownloadManager.LoadAsset(images[imageIndex], AvatarImageLoadedHandler, typeof(Texture2D));
                }
            }

            if (imageIndex < 0)
            {
                Debugger.LogWarning("Missing image for awarded avatar");
            }

            // Clearing receivedItem after the last avatar lets the gift branch run on the next
            // call.
            if (SteamStoreManager.Instance.avatars.Count == 0)
            {
                SteamStoreManager.Instance.receivedItem = false;
            }
        }
        else if (!SteamStoreManager.Instance.receivedItem && SteamStoreManager.Instance.avatarGifts.Count > 0)
        {
            List<GSFPlayerItem> avatarGifts = new List<GSFPlayerItem>();

            // At most four gifts go into one dialog. The rest stay queued for the next
            // UpdateAwards after CloseGiftsHandler.
            while (SteamStoreManager.Instance.avatarGifts.Count > 0 && avatarGifts.Count < 4)
            {
                avatarGifts.Add(SteamStoreManager.Instance.avatarGifts.Dequeue());
            }

            mAvatarGiftsDlg = new AvatarGifts("Steam", avatarGifts, CloseGiftsHandler);
        }
        else
        {
            Close();
        }
    }

    private void AvatarImageLoadedHandler(string path, object obj, object param)
    {
        if (obj != null && obj is Texture2D)
        {
            EventReceiver.TriggerEvent("SetAvatarImage", obj as Texture2D);
        }
        else
        {
            Debugger.LogWarning("Bad image for awarded avatar");
        }
    }

    /// <summary>
    /// Expects callData to be the awarded GSFPlayerAvatar. It names that avatar, adds it and loads
    /// its assets, sends the rename to the server, then moves on to the next award.
    /// </summary>
    private void NameAvatarHandler(string avatarName, object callData)
    {
        mNameAvatarDlg = null;

        GSFPlayerAvatar avatar = callData as GSFPlayerAvatar;

        avatar.name = avatarName;

        AvatarManager.Instance.AddAvatar(avatar);
        AvatarManager.Instance.LoadAvatarAssets(avatar, AvatarAssetsHandler);

        // The rename is sent without a success handler, so only failures are acted on, and those
        // are just logged.
        CollectionsManager.Instance.UserServiceCall(23,
                                                    new GSFUpdateAvatarNameSvc.GSFRequest(avatarName, avatar.oid), null, RenameAvatarErrorHandler, 0);

        UpdateAwards();
    }

    private void AvatarAssetsHandler(List<AvatarAssets> avatarAssets, object param)
    {
        // One slot is added to the avatar switcher only when the dressing menu is currently
        // visible.
        if (HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.DressZing))
        {
            DressAvatarManager.Instance.AvatarSwitcher.AddAvatars(1);
        }
    }

    private void RenameAvatarErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(error));
    }

    private void CloseGiftsHandler()
    {
        mAvatarGiftsDlg = null;
        UpdateAwards();
    }

    /// <summary>
    /// Closing while a naming dialog is open throws away all queued avatars and gifts. Closing
    /// during a gift dialog throws away the remaining gifts.
    /// </summary>
    private void CloseStoreUI(object param)
    {
        if (mNameAvatarDlg != null)
        {
            mNameAvatarDlg.CloseDialogue();
            mNameAvatarDlg = null;

            SteamStoreManager.Instance.avatars.Clear();
            SteamStoreManager.Instance.avatarGifts.Clear();
            SteamStoreManager.Instance.receivedItem = false;
        }

        if (mAvatarGiftsDlg != null)
        {
            mAvatarGiftsDlg.CloseDialogue();
            mAvatarGiftsDlg = null;

            SteamStoreManager.Instance.avatarGifts.Clear();
        }

        SteamStoreManager.Instance.awardsShown = false;

        USResumePlayer.ResumePlayer();
        EventReceiver.TriggerEvent("CloseSteamStoreUI", null);
        HUDManager.Instance.ToggleSteamStore(false);

        RemoveTextures();
        RemoveEventDelegates();
    }

    private void SelectPlan(object param)
    {
        // param is the boxed int given to AddEventDelegate, so any other type makes the cast
        // throw.
        mPlanIndex = (int)param;
    }

    /// <summary>
    /// Facebook, Google and Apple buy directly. Otherwise a Steam instance with its overlay enabled
    /// is required, and without either one only a warning dialog appears.
    /// </summary>
    private void BuySubscription(object param)
    {
        if (GameSettings.host == Host.facebook || GameSettings.host == Host.google || GameSettings.host == Host.apple)
        {
            SteamStoreManager.Instance.BuyItem(SteamStoreManager.WalletStoreItem.ItemType.Subscription, mPlanIndex);
        }
        else if (Steamworks.activeInstance != null)
        {
            if (Steamworks.SteamInterface.Utils.IsOverlayEnabled())
            {
                SteamStoreManager.Instance.SendGoogleAnalyticsBI("_bundle_selected");
                SteamStoreManager.Instance.BuyItem(SteamStoreManager.WalletStoreItem.ItemType.Subscription, mPlanIndex);
            }
            else
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,
                                                     string.Empty,
                                                     Localization.Instance.Get("LOC_Steam_Overlay_Error"));
            }
        }
        else
        {
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,
                                                 string.Empty,
                                                 Localization.Instance.Get("LOC_Steam_Connection_Error"));
        }
    }

    private void SwitchToSubscription(object param)
    {
        Close();
        SteamStoreManager.Instance.OpenStore(StoreType.Subscription, "PrivateChat", "membership_button");
    }

    /// <summary>
    /// The button passes a 1-based number as a string, for example "3", which becomes
    /// BuyItem(Currency, 2). A non-numeric or non-string value is logged and nothing is bought.
    /// </summary>
    private void BuyPoints(object param)
    {
        int storeItem = -1;

        if (param is string && int.TryParse((string)param, out storeItem))
        {
            if (GameSettings.host == Host.facebook || GameSettings.host == Host.google || GameSettings.host == Host.apple)
            {
                SteamStoreManager.Instance.BuyItem(SteamStoreManager.WalletStoreItem.ItemType.Currency, storeItem - 1);
            }
            else if (Steamworks.activeInstance != null)
            {
                if (Steamworks.SteamInterface.Utils.IsOverlayEnabled())
                {
                    SteamStoreManager.Instance.SendGoogleAnalyticsBI("_bundle_selected");
                    SteamStoreManager.Instance.BuyItem(SteamStoreManager.WalletStoreItem.ItemType.Currency, storeItem - 1);
                }
                else
                {
                    MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,
                                                         string.Empty,
                                                         Localization.Instance.Get("LOC_Steam_Overlay_Error"));
                }
            }
            else
            {
                MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning,
                                                     string.Empty,
                                                     Localization.Instance.Get("LOC_Steam_Connection_Error"));
            }
        }
        else
        {
            Debugger.LogError("Invalid paramater for 'buy' button");
        }
    }

    /// <summary>
    /// Appends ": Click" to the name, so "PlanBuyButtonPressed" listens for "PlanBuyButtonPressed:
    /// Click", the same form OnSteamLayoutLoaded triggers.
    /// </summary>
    private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler, object parameter)
    {
        EventDelegate eventDelegate = new EventDelegate();

        eventDelegate.eventName = eventName + ": Click";
        eventDelegate.callback = eventHandler;
        eventDelegate.param = parameter;

        EventReceiver.RegisterEvent(eventDelegate);

        mEventDelegates.Add(eventDelegate);
    }

    /// <summary>
    /// Unloads the bumper texture if one was loaded, then removes the store skins by name.
    /// </summary>
    private void RemoveTextures()
    {
        if (mBumperImage != null)
        {
            DownloadManager.Instance.ConditionalUnload(mBumperImage);
            mBumperImage = null;
        }

        UIManager.Instance.RemoveSkin("UI/Skins/Steam_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_Bumper01_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_eStoreBumper01_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_eStorePrice1.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_eStorePrice2.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_eStorePrice3.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_eStorePrice4.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_eStorePrice5.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_eStorePrice1.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_Plan1_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_Plan6_Texture.txt");
        UIManager.Instance.RemoveSkin("UI/Skins/Steam_Plan12_Texture.txt");
    }

    private void RemoveEventDelegates()
    {
        foreach (EventDelegate eventDelegate in mEventDelegates)
        {
            EventReceiver.UnregisterEvent(eventDelegate);
        }

        // The list is emptied after unregistering, so the next opening starts with only its own
        // delegates.
        mEventDelegates.Clear();
    }
}
