using UnityEngine;


/// <summary>
/// A short pop-up telling the player there is a new notification. It closes after a fixed time, on
/// click, or when none of the allowed HUD menus are showing.
/// </summary>
public class USPopUpNotify : UIScript
{
    // don't serialize the timer
    private float mStartTime;
    private float mDuration;

    public override void OnInit()
    {
        // The pop-up stays up for six seconds after init unless it is closed earlier.
        mDuration = 6.0f;
        mStartTime = Time.time;

        UIWidget layout = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
        var navigationNotificationButton = layout.FindWidget("NotificationBtn") as UiTweenButton;
        var additionalButton = owner.FindWidget("NotificationPopup") as UISubPicture;


        // notification will go away when mouse is click on popup
        additionalButton.AddScript<USEventHandler<string>>();
        // One click opens the message centre through the HUD button's own handler and also closes
        // this pop-up.
        additionalButton.GetScript<USEventHandler<string>>().ClickEvent +=
            new System.EventHandler<ScriptEventArgs<string>>((navigationNotificationButton).GetScript<USEventHandler<string>>().OnClick);

        // clicking the popup sets mDuration to 0, so it goes away on the next update.
        additionalButton.GetScript<USEventHandler<string>>().ClickEvent +=
           new System.EventHandler<ScriptEventArgs<string>>(OnExitCallback);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        // Closes once time is up, or as soon as the main HUD, friend list and RP tracker are all
        // hidden.
        if (Time.time > mStartTime + mDuration || 
             ( !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.MainDefaultHUD) 
                     && !HUDManager.Instance.IsMenuVisible( HUDManager.MenuState.FriendList) 
                     && !HUDManager.Instance.IsMenuVisible( HUDManager.MenuState.RPTracker) ) )
        {
            DestroyWidget();
        }
    }

    /// <summary>
    /// Updates remaining time to 0 for notification to dissappear
    /// </summary>
    public void OnExitCallback(object obj, System.EventArgs efa)
    {
        // With a zero duration the time check in OnUpdate passes on the next frame, which closes
        // the pop-up.
        mDuration = 0;
    }

    /// <summary>
    /// Once the notification is deleted, the notification will no longer be popping up 
    /// claiming that there is a new notification in the messageCenter.
    /// </summary>
    public void DestroyWidget()
    {
        UIWidget parent = owner;
        // The parent is hidden first so the pop-up disappears even when the owner is the UI root
        // and is not destroyed.
        owner.parent.visible = false;

        if (parent != UIManager.Instance.root)
        {
            parent.DestroySelf();
        }
    }

    public void OnTweenInOutCallback()
    {
    }
}
