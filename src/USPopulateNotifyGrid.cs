/*
 * Drives the message-center notification grid and its HUD mirror, made up of a badge counter and a
 * timed pop-up. OnFinishedLoading finds the HUD widgets, moves the badge into the Dock and adds
 * tween scripts. OnAddMessageNotification adds a grid item for each notification and raises the
 * badge count for those not of type Failed. When the pop-up area is hidden, it also makes the next
 * OnUpdate show a pop-up. OnUpdate mirrors the MessageCenter layout's visibility to the HUD and,
 * every popUpMax seconds, calls OnPopUpNotification. That method loads the pop-up layout for the
 * next unshown item, and LoadPopUpHandler then swaps it into the pop-up area.
 */
using System;
using UnityEngine;

public class USPopulateNotifyGrid : USPopulateDynamicGrid
{
    // Used to indicate messages 
    private int popupItemIndex = 0;
    /// <summary>
    /// Seconds since the last pop-up check. Adding popUpMax to it makes the check fire on the next
    /// update.
    /// </summary>
    private float popUpElapseTimer = 0.0f;
    private float popUpMax = 10f;         // seconds 

    private UIButton exitButton;
    private UIButton displayButton;
    private UIWidget notificicationMainButton;
    private UIWidget NotificationNumberWidget;
    private UITextArea NotificationNumber;
    private UISubPicture notificationButton;
    private UIWidget popupParent;
    private UIWidget mNotificationPanel; // Holds everything and provides a critical height input
    private EventDelegate mGroupVisibleEvent;
    private UIWidget hudFrame;
    private bool mIsVisible;
    private UIWidget mRootWidget;
    private UITextArea mNoMessages;

    /// <summary>
    /// Setting it true also closes the other named windows and brings the owner to the front;
    /// setting it false only hides the panel.
    /// </summary>
    public bool PanelVisibility
    {
        get
        {
            return mNotificationPanel.visible;
        }
        set
        {
            mNotificationPanel.visible = value;
            if (mNotificationPanel.visible)
            {
                WindowManager.Instance.CloseOthers("NotificationPanel", "HUDIconGroup");
                owner.BringToFront();
            }
        }
    }

    /// <summary>
    /// Returns 0 when the grid or its children list is null. It also numbers the names of new grid
    /// items.
    /// </summary>
    public int itemCount
    {
        get { return (mGrid != null && mGrid.children != null)
                ? mGrid.children.Count : 0;
        }
    }

    protected override void OnFinishedLoading(System.Object param)
    {
        hudFrame = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
        if (hudFrame != null)
        {
            NotificationNumberWidget = hudFrame.FindWidget("Notification", true);
            if (NotificationNumberWidget != null)
            {
                // The badge is moved under the HUD's Dock widget when that is found.
                NotificationNumberWidget.ChangeParent(hudFrame.FindWidget("Dock", true));
            }

            notificicationMainButton = hudFrame.FindWidget("NotificationBtn",true);
            
            NotificationNumberWidget.AddScript<USTweenSubPicture>();

            NotificationNumber = NotificationNumberWidget.FindWidget("NotificationNumber", true) as UITextArea;
            notificationButton = NotificationNumberWidget.FindWidget("NotificationIcon", true) as UISubPicture;
            notificationButton.AddScript<USTweenSubPicture>();

            popupParent = hudFrame.FindWidget("Notifications Popup PlaceHolder");
        }
    }

	public override void OnDestroy()
	{
        base.OnDestroy();
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);
        
        // Searched once by walking up the parents. If no MessageCenter_Layout ancestor exists, the
        // topmost ancestor is stored, and the name check below then keeps the HUD toggle from
        // firing.
        if (mRootWidget == null)
        {
            UIWidget parent = owner;
            while(!parent.name.Contains("MessageCenter_Layout") && parent.parent != null) parent = parent.parent;
            mRootWidget = parent;
        }
                
        // The HUD is toggled only when the layout's visibility changes.
        if (mRootWidget != null && mRootWidget.name.Contains("MessageCenter_Layout") && mIsVisible != mRootWidget.visible)
        {
            mIsVisible = mRootWidget.visible;
            HUDManager.Instance.ToggleMessageCenterHUD(mIsVisible);
        }
        
        // handle notification messages mirrored to HUD 

        popUpElapseTimer += Time.deltaTime;
        // With popUpMax at 10, a check runs about every 10 seconds. After a notification adds 10
        // to the timer, the next update passes the check.
        if (popUpElapseTimer > popUpMax)
        {
            popUpElapseTimer = 0.0f;
            OnPopUpNotification();
        }
    }

    public void ClearGrid()
    {
        mGrid.DestroyAllWidgets();
        // Resetting the index lets every remaining item pop up again, starting from the first in
        // pop-up order.
        popupItemIndex = 0;
    }

    public void PopulateNotifyGrid()
    {
        PopulateGrid();
    }

    protected override void PopulateGrid()
    {
        // Only marks the grid dirty; the items themselves are added by OnAddMessageNotification.
        mGrid.SetDirty();
    }

    /// <summary>
    /// Adds a notification to the list with the given information.
    /// </summary>
    /// <param name="messageNotification"></param>
    public void OnAddMessageNotification(MessageCenterNotification messageNotification)
    {
        // Children are reversed before the add and reversed back after it. As a result, relative
        // to the existing items, the new one ends up at the opposite end from where AddWidget puts
        // it.
        if (mGrid.children != null)
            mGrid.children.Reverse();

        // Create a new grid item for this notification
        UIGridItem newItem = mGrid.AddWidget<UIGridItem>("Notify Grid Item " + itemCount, false);
        newItem.SerializeFrom(mGrid.gridItemTemplate);

        USSlotBehaviour script = newItem.AddScript<USSlotBehaviour>();
        // The notification must be set before Setup, which builds the slot from it.
        script.currentNotification = messageNotification;
        script.Setup(newItem);

        newItem.visible = true;
        newItem.enabled = true;

        mGrid.children.Reverse();
        
        //Only apply the notification if the message is not of type Failed
        if (MessageCenterNotification.GetType(messageNotification.notification.notificationType) != MessageCenterNotification.Types.Failed)
        {
            if (NotificationNumberWidget.visible == false)
            {
                USTweenSubPicture wnotificationScript = NotificationNumberWidget.GetScript<USTweenSubPicture>(); wnotificationScript.SetShuttle(true);    
                USTweenSubPicture notificationScript = notificationButton.GetScript<USTweenSubPicture>(); notificationScript.SetShuttle(true);
                                
                //Only turn it on if we have the mainBtn displayed
                if(notificicationMainButton != null && notificicationMainButton.visible)
                { 
                    NotificationNumberWidget.visible = true;
                }
            }

            // An empty badge starts at 1; otherwise the text is parsed and incremented, so "4"
            // becomes "5".
            if (NotificationNumber.text.Length == 0)
            {
                NotificationNumber.text = "1";
            }
            else
            {
                NotificationNumber.text = (Convert.ToInt32(NotificationNumber.text) + 1).ToString();
            }
        }

        // A hidden pop-up area pushes the timer past popUpMax, so this notification's turn comes
        // on the next update.
        if (!popupParent.visible)
            popUpElapseTimer += popUpMax;
    }

    /// <summary>
    /// Shows the next item in oldest-first order and skips disabled items by recursing.
    /// popupItemIndex goes back only when the grid is cleared, so each item pops up at most once.
    /// </summary>
    private void OnPopUpNotification()
    {
        if (mGrid.children != null)
        {
            if (popupItemIndex < mGrid.children.Count)
            {
                // Reversing around the lookup indexes the list in the opposite order while leaving
                // the stored order unchanged.
                mGrid.children.Reverse();
                UIWidget w = mGrid.children[popupItemIndex++];
                mGrid.children.Reverse();

                if (w.enabled)
                {
                    // The grid item travels as the load parameter so the handler can copy its
                    // notification.
                    DownloadManager.LoadAsset("UI/Layouts/PopUpNotify_Layout.txt", LoadPopUpHandler, typeof(TreeNode), w);
                }
                else
                {
                    OnPopUpNotification();
                }
            }
        }
    }


    private void LoadPopUpHandler(string path, object treenode, object param)
    {
        UIWidget w = param as UIWidget;
        if (w != null)
        {
            USSlotBehaviour script = w.GetScript<USSlotBehaviour>();
            if (script != null)
            {
                TreeNode node = treenode as TreeNode;
               
                if (popupParent != null)
                {
                    popupParent.visible = true;

                    if (popupParent.children != null)
                        popupParent.children.Clear();

                    UIWidget instantiated = popupParent.AddWidget<UIWidget>("popup");
                    instantiated.SerializeFrom(node);
                    instantiated.SetLayer(-1, true);
                    instantiated.SetDirty();
                    instantiated.visible = true;

                    popupParent.SetDirty();

                    if (instantiated != null)
                    {
                        USSlotBehaviour popScript = instantiated.AddScript<USSlotBehaviour>();
                        // The pop-up copy shows the same notification object as the grid item it
                        // came from.
                        popScript.currentNotification = w.GetScript<USSlotBehaviour>().currentNotification;          
                        popScript.Setup(instantiated);
                    }
                }
            }
        }
    }
        
}
