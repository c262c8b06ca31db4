/// <summary>
/// Opens the world shop when its event fires, unless the HUD is in the notification menu. It first
/// unloads unused resources, starts a maze save when in a maze, closes any active radial menu and
/// disables the shop buttons. It goes on only if the shop is loaded and not already open. If the
/// portrait is shown, it hides it and leaves hiding the minimap and Execute to TweenComplete on
/// PortraitTweenEnd; otherwise it does both at once.
/// </summary>
public class USOpenWorldShop : GameEvents
{
    EventDelegate mTweenEndEvent;
    
    #region METHODS
    public override void FireEvent(object pParam)
    {
         if (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.Notification)
            return;

        DownloadManager.Instance.UnloadUnusedResources();
 
         if(BuilderOptions.Instance.isInMaze)
            MazeManager.Instance.StartSaveProcess(true, true);

         if (RadialMenuManager.Instance != null && RadialMenuManager.Instance.activeMenu != null)
            RadialMenuManager.Instance.activeMenu.Close();

         USWorldShopManager.Instance.DisableButtons();

        if ((USWorldShopManager.Instance.worldShopLoaded) && (!USWorldShopManager.Instance.worldShopOpen))
        {
            if(WindowManager.Instance.PortraitVisible)
            {
                USUserTogglePortrait.HidePortrait();

                mTweenEndEvent = new EventDelegate();
                mTweenEndEvent.eventName = "PortraitTweenEnd";
                mTweenEndEvent.callback = TweenComplete;
                EventReceiver.RegisterEvent(mTweenEndEvent);
            }
            else
            {
                USUserToggleMinimap.HideMiniMap();
    		    USWorldShopManager.Instance.Execute();
            }
        }
    }

    public void TweenComplete(object pParam)
    {
        EventReceiver.UnregisterEvent(mTweenEndEvent);
        USUserToggleMinimap.HideMiniMap();
        USWorldShopManager.Instance.Execute();
    }
    #endregion ///< REGION - METHODS - =================================================
}//END CLASS: USOpenWorldShop
//EOF
