/*
 * Handles the settings layout's check boxes for ads, full screen and player names. Each box is a
 * pair of buttons, "Check X" and "UnCheck X", and a toggle flips the first and gives the second
 * the opposite visibility. Full screen and player names treat the visible "Check" button as the
 * setting's new value: they write it to ResolutionManager and the game options and apply it.
 * Toggles arrive as named events registered on init and unregistered on destroy. Init also aligns
 * the boxes with the current settings.
 */
using System;
using UnityEngine;

public class USSettingsManager : UIScript
{
    string mAds = "Check Ads";
    string mAdsUnChecked = "UnCheck Ads";
    string mFullScreen = "Check FullScreen";
    string mFullScreenUnChecked = "UnCheck FullScreen";
    string mPlayerNames = "Check PlayerNames";
    string mPlayerNamesUnChecked = "UnCheck PlayerNames";

    string mFullScreenWidget = "Full Screen";
    string mPlayerNamesWidget = "Player Names";

    protected EventDelegate mToggleAdsEvent;
    protected EventDelegate mToggleFullScreenEvent;
    protected EventDelegate mTogglePlayerNamesEvent;

    public override void OnInit()
    {
        base.OnInit();
        mToggleFullScreenEvent = new EventDelegate();
        mToggleFullScreenEvent.eventName = "ToggleFullScreenEvent: Click";
        mToggleFullScreenEvent.callback = ToggleFullScreen;
        mToggleFullScreenEvent.param = null;
        EventReceiver.RegisterEvent(mToggleFullScreenEvent);

        mToggleAdsEvent = new EventDelegate();
        mToggleAdsEvent.eventName = "ToggleAdsEvent: Click";
        mToggleAdsEvent.callback = ToggleAds;
        mToggleAdsEvent.param = null;
        EventReceiver.RegisterEvent(mToggleAdsEvent);

        mTogglePlayerNamesEvent = new EventDelegate();
        mTogglePlayerNamesEvent.eventName = "TogglePlayerNamesEvent: Click";
        mTogglePlayerNamesEvent.callback = TogglePlayerNames;
        mTogglePlayerNamesEvent.param = null;
        EventReceiver.RegisterEvent(mTogglePlayerNamesEvent);

        // On the OSX web player the full-screen row is hidden. If it was showing, the player-names
        // row is moved up 25 units into its place.
        if (Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout") as UIFrame;
            UIWidget fullScreen = frame.FindWidget(mFullScreenWidget);

            if (fullScreen.visible)
            {
                UIWidget playerNames = frame.FindWidget(mPlayerNamesWidget);
                playerNames.region.SetTop(playerNames.region.top.mRelative, playerNames.region.top.mAbsolute - 25);
                playerNames.SetDirty();
            }
            fullScreen.visible = false;
        }
        else
        {
            // When full screen is off, one toggle brings the check box in line with it.
            // ToggleFullScreen's early return then skips any resolution change.
            if (!ResolutionManager.Instance.isFullScreen)
            {
                ToggleFullScreen(null);
            }
        }
        
        if (!ResolutionManager.Instance.playerNames)
        {
            TogglePlayerNames(null);
        }
    }

    private void TogglePlayerNames(object param)
    {
        UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout") as UIFrame;

        UIButton notChecked = frame.FindWidget(mPlayerNames) as UIButton;
        // The new visibility of the "Check" button becomes the setting. A box that was visible
        // before the toggle turns the option off.
        notChecked.visible = !notChecked.visible;

        UIButton check = frame.FindWidget(mPlayerNamesUnChecked) as UIButton;
        check.visible = !notChecked.visible;

        ResolutionManager.Instance.playerNames = notChecked.visible;
        OptionsLoader.Options.GameOptions game = OptionsLoader.Instance.options.AllGameOptions;

        try
        {
            game.playerNames = ResolutionManager.Instance.playerNames ? 1 : 0;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("USSettingsManager.cs: TogglePlayerNames: Not read. " + e.Message);
        }

        // Player name labels are switched globally as well as being stored.
        EntityName.ShowAll = ResolutionManager.Instance.playerNames;
    }

    private void ToggleAds(object param)
    {
        UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout") as UIFrame;

        UIButton notChecked = frame.FindWidget(mAds) as UIButton;
        notChecked.visible = !notChecked.visible;

        UIButton check = frame.FindWidget(mAdsUnChecked) as UIButton;
        // This only swaps the two buttons; no setting is stored.
        check.visible = !notChecked.visible;
    }

    private void ToggleFullScreen(object param)
    {
        UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Settings_Layout") as UIFrame;

        UIButton notChecked = frame.FindWidget(mFullScreen) as UIButton;
        notChecked.visible = !notChecked.visible;

        UIButton check = frame.FindWidget(mFullScreenUnChecked) as UIButton;
        check.visible = !notChecked.visible;
        // When the setting already matches, only the buttons change. The init-time call with full
        // screen off takes this path: the Check button becomes hidden, equal to false, so it
        // returns.
        if (ResolutionManager.Instance.isFullScreen == notChecked.visible)
            return;

        ResolutionManager.Instance.isFullScreen = notChecked.visible;
        OptionsLoader.Options.GameOptions game = OptionsLoader.Instance.options.AllGameOptions;

        try
        {
            game.isFullScreen = ResolutionManager.Instance.isFullScreen ? 1 : 0;
            // The saved width and height are reapplied with the new full-screen flag, because
            // SetResolution sets all three together.
            Screen.SetResolution(game.resWidth, game.resHeight, ResolutionManager.Instance.isFullScreen);
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogError("USSettingsManager.cs: ToggleFullScreen: Not read. " + e.Message);
        }

    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        EventReceiver.UnregisterEvent(mToggleFullScreenEvent);
        EventReceiver.UnregisterEvent(mToggleAdsEvent);
        EventReceiver.UnregisterEvent(mTogglePlayerNamesEvent);
    }
}
