/*
 * Drives the message center panel through one shared instance. OnInitGUI finds and hides the
 * panel, then wires the HUD NotificationBtn and the panel's close button to a single click
 * handler. Either click flips visibility through Toggle, which pauses the player, camera and name
 * labels while the panel is open, and drops answered notifications each time it opens. UpdateList
 * feeds new notifications into the grid script, and every refresh raises ShowNoMessages with
 * whether the grid is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageCenterGUI
{
	public static readonly MessageCenterGUI	Instance = new MessageCenterGUI();
	
	UIWidget					mRootWidget;
	USPopulateNotifyGrid mNotifyGrid;
	
	public MessageCenterGUI()
	{
	
	}
	
	public void OnInitGUI()
    {
		mRootWidget = UIManager.Instance.root.FindWidget("root uiwidget MessageCenter_Layout");
		
		if(mRootWidget != null)
			mRootWidget.visible = false;
		
		UIWidget hud = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
		
		(hud.FindWidget("NotificationBtn", true) as UIButton).AddScript<USEventHandler<string>>().ClickEvent += OnMouseClickDelegate;
		
		// The close control is the "Red Button" child of "Close"; OnMouseClickDelegate recognizes
		// it by its parent's name.
		UIWidget closeBtn = mRootWidget.FindWidget("Close");
        if (closeBtn != null)
        {
            UIWidget closeBtnRed = (UIButton)closeBtn.FindWidget("Red Button");
            if (closeBtnRed != null)
            {
                closeBtnRed.AddScript<USEventHandler<string>>().ClickEvent += OnMouseClickDelegate;
            }
        }
		
		
		mNotifyGrid = (mRootWidget.FindWidget("MessageGrid") as UIGridDynamicLength).GetScript<USPopulateNotifyGrid>();
		
		FriendManager.Instance.GetFriendRequests();
    }
	
	void OnGUILoaded(string path, object node, object param)
	{
		UIManager.Instance.SerializeFrom(node as TreeNode);
		OnInitGUI();
	}

	/// <summary>
	/// Both the close button and NotificationBtn arrive here and either one toggles the panel;
	/// NotificationBtn also hides the HUD badge and resets its counter text to "0".
	/// </summary>
	public void OnMouseClickDelegate(System.Object obj, System.EventArgs eas)
	{
        UIWidget widget = obj as UIWidget;
		if(widget.parent.name == "Close" || widget.name == "NotificationBtn")
		{
            UIButton button = widget as UIButton;
            if ( button != null )
			{
                button.SetState(UIButton.State.Pressed, false);
			}
			Toggle();
		}
		
		if(widget.name == "NotificationBtn")
		{
			UIWidget hud = UIManager.Instance.root.FindWidget("root uiwidget HUD_Layout");
			
            hud.FindWidget("Notification", true).visible = false;
			
			(hud.FindWidget("NotificationNumber", true) as UITextArea).text = "0";
		}
    }
    
    public void UpdateNotification()
    {
        LinkedListNode<MessageCenterNotification> iterator = MessageCenterManager.Instance.notifications.First;

        while (iterator != null)
        {
            // Next is read before Remove because a node removed from a LinkedList no longer links
            // to its neighbours, so reading it afterwards would end the walk early.
            LinkedListNode<MessageCenterNotification> next = iterator.Next;
            if (iterator.Value.notificationReplied)
            {
                MessageCenterManager.Instance.notifications.Remove(iterator);
            }
            iterator = next;
        }
    }

    public void RefreshCurrentPage()
    {
        UpdateNotification();
    }

    

    public void UpdateList(MessageCenterNotification mnotification)
    {
    	mNotifyGrid.OnAddMessageNotification(mnotification);
    	mNotifyGrid.PopulateNotifyGrid();
    	
    	EventReceiver.TriggerEvent("ShowNoMessages", mNotifyGrid.itemCount == 0);
    }

    public void Close()
    {
        // Only toggles when the panel is open, so Close never opens it.
        if (mRootWidget.visible )
        {
            Toggle();
        }
    }

    private void Toggle()
    {
    	mRootWidget.visible = ! mRootWidget.visible;

        if (!mRootWidget.visible)
        {
            MessageCenterManager.Instance.newNotification = false;
        }

        // Controllers are enabled exactly when the panel is hidden: opening pauses the player and
        // freezes the camera, and closing releases them.
        ToggleControllers(!mRootWidget.visible);    

        if (mRootWidget.visible)
        {
            DownloadManager.Instance.UnloadUnusedResources();
            mRootWidget.BringToFront();
            UpdateNotification();
            SetButtonsState();
            EventReceiver.TriggerEvent("ShowNoMessages", mNotifyGrid.itemCount == 0);
        }
    }

    private void ToggleControllers(bool pEnable)
    {
        PlayerController.isPaused = !pEnable;

        if (CameraController.Instance != null)
        {
            CameraController.Instance.freeze = !pEnable;
        }

        // Player name labels follow the panel only when playerNames is set, while NPC names always
        // do.
        if( ResolutionManager.Instance.playerNames )
            EntityName.ShowAll = pEnable;
        NPCName.ShowAll = pEnable;
    }
	
	private void SetButtonsState()
	{
		// Each grid child carrying a USSlotBehaviour refreshes its own button state.
		if(mNotifyGrid != null && mNotifyGrid.owner != null && ((UIGridDynamicLength)mNotifyGrid.owner).children != null)
		{
			foreach(UIWidget obj in ((UIGridDynamicLength)mNotifyGrid.owner).children)
			{
				USSlotBehaviour script = obj.GetScript<USSlotBehaviour>();
				
				if(script != null)
					script.SetButtonsState();
			}
		}
	}
}
