using UnityEngine;

/// <summary>
/// One row in the message centre. Assigning Notification fills the text and title and hands the
/// notification to both reply buttons.
/// </summary>
class USNotificationItemScript : UIScript
{
    private UIButton mCancelButton;
    private UIButton mAcceptButton;

    private UITextArea mTextField;
    private UITextArea mTitle;

    private Notification mNotification;

    /// <summary>
    /// Counts completed initialisations. OnInit wires the widgets and click handlers only while
    /// this is 0, so repeated init does not attach duplicate handlers.
    /// </summary>
    private int initTimes; 

    /// <summary>
    /// UISubPicture Visual icon displayed
    /// </summary>
    public UISubPicture mIcon; // this is the UISubPicture we need to change

    /// <summary>
    /// UISubPicture Parent Icon is rendered for notification
    /// </summary>
    public UISubPicture notificationIcon;

    /// <summary>
    /// Notification message passed from left side panel.
    /// </summary>
    public Notification Notification
    {
        get
        {
            return mNotification;
        }
        set
        {
            mNotification = value;

            // The button handlers must exist already, because OnInit attaches them. Setting
            // Notification before OnInit has run fails on a null button.
            CancelButton.GetScript<USEventHandler<Notification>>().mEventArgs = new ScriptEventArgs<Notification>(mNotification);
            AcceptButton.GetScript<USEventHandler<Notification>>().mEventArgs = new ScriptEventArgs<Notification>(mNotification);

            // check for strings for some messages
            MessageCenterNotification.Types type = MessageCenterNotification.GetType( mNotification );

            // A localized text comes from notificationsText only when the type was recognised. A
            // missing key for that type would throw here.
            if ( type != MessageCenterNotification.Types.Failed )
            {
                TextField.text = Localization.Instance.Get( MessageCenterManager.Instance.notificationsText[type] );
            }
            else
            {
                if ( mNotification.notificationType == NotificationTypes.FriendRequestPending )
                {
                    TextField.text = "Sent you a Friend Request";
                }
                else if ( mNotification.notificationType == NotificationTypes.HomeInvitation )
                {
                    TextField.text = "Sent you a home Invite Request";
                }
                else if ( mNotification.notificationType == NotificationTypes.FriendRequestSendOut )
                {
                    TextField.text = "Friend request Sent!";

                    // Sent-out requests show the receiver, not the sender. The id is shown now and
                    // is replaced if the name lookup succeeds.
                    Title.text = mNotification.toPlayerId.ToString(); // show playerId if no playerName, if we can't lookup
                                                                       // name later we at least shows something. 
                    LookupFriendName lookupScript = Title.AddScript<LookupFriendName>(); // lookup the playerName if there is
                    lookupScript.playerId = mNotification.toPlayerId;  // any.
                }
                else if ( mNotification.notificationType == NotificationTypes.FriendRequestAccepted )
                {
                    TextField.text = "Is now your friend!";
                }
                else if ( mNotification.notificationType == NotificationTypes.SendQuestInvite )
                {
                    TextField.text = "Wants you to help with a mission!";
                }
                else if ( mNotification.notificationType == NotificationTypes.AcceptQuestInvite )
                {
                    TextField.text = "Is helping with your mission!";
                }
            }

            // A sender name, when present, overrides any title set above, including the receiver
            // id set for sent-out requests.
            if ( mNotification.fromPlayerName != null )
            {
                Title.text = mNotification.fromPlayerName;
            }
            else if ( mNotification.fromPlayerId != null )
            {
                Title.text = mNotification.fromPlayerId.ToString(); // show playerId if no playerName, if we can't lookup
                // name later we at least shows something. 
                LookupFriendName lookupScript = Title.AddScript<LookupFriendName>(); // lookup the playerName if there is
                lookupScript.playerId = mNotification.fromPlayerId;    // any.
            }

	        // Sent-out and accepted requests only inform the player, so their reply buttons are
	        // disabled and hidden.
	        if ( mNotification.notificationType == NotificationTypes.FriendRequestSendOut || 
                 mNotification.notificationType == NotificationTypes.FriendRequestAccepted )
	        {
                // disable all buttons
                SetChildrenState( owner, false );
                notificationIcon.visible = false;
	        }
        }
    }
    
    /// <summary>
    /// Declined button
    /// </summary>
    public UIButton CancelButton
    {
        get
        {
            return mCancelButton;
        }
        set
        {
            mCancelButton = value;
            if (mCancelButton != null)
            {
                mCancelButton.visible = true;
            }
        }
    }

    /// <summary>
    /// Accept Button
    /// </summary>
    public UIButton AcceptButton
    {
        get
        {
            return mAcceptButton;
        }
        set
        {
            mAcceptButton = value;
            if (mAcceptButton != null)
            {
                mAcceptButton.visible = true;
            }
        }
    }

    /// <summary>
    /// TextField text for notification along with sender name
    /// </summary>
    public UITextArea TextField
    {
        get
        {
            return mTextField;
        }
        set
        {
            mTextField = value;
            if (mTextField != null)
            {
                mTextField.visible = true;
            }
        }
    }

    /// <summary>
    /// Notification title of sender
    /// </summary>
    public UITextArea Title
    {
        get
        {
            return mTitle;
        }
        set
        {
            mTitle = value;
            if (mTitle != null)
            {
                mTitle.visible = true;
            }
        }
    }
    /// <summary>
    /// Provide filename of sprite to set Icon face
    /// </summary>
    public void SetIconFace(string faceName)
    {
        mIcon.SetFace(faceName, true);
    }

    /// <summary>
    /// Initialization of component
    /// </summary>
    public override void OnInit()
    {
        // Widget lookup and handler wiring happen only on the first init.
        if (initTimes == 0)
        {
            // grab cancel button
            CancelButton = owner.FindWidget("Cancel Button") as UIButton;
            var eventHandler = new USEventHandler<Notification>();
            // The handler is attached before Init and before the mEventArgs assignment in the
            // Notification setter. That setter reads it back through GetScript.
            CancelButton.AddExistingScript(eventHandler);
            eventHandler.Init(CancelButton);

            // grab accept button
            AcceptButton = owner.FindWidget("Accept Button") as UIButton;
            var eventHandler1 = new USEventHandler<Notification>();
            AcceptButton.AddExistingScript(eventHandler1);
            eventHandler1.Init(AcceptButton);

            // grab the icon picture
            mIcon = owner.FindWidget("Icon") as UISubPicture;
            
            // grab title
            Title = owner.FindWidget("Title") as UITextArea;

            // grab the notification icon
            notificationIcon = owner.FindWidget("Notification Icon Small") as UISubPicture;

            // set the handler for the buttons
            CancelButton.GetScript<USEventHandler<Notification>>().ClickEvent += new System.EventHandler<ScriptEventArgs<Notification>>(OnSetReply);
            // Both buttons share OnSetReply, which tells them apart by button.name. The widget
            // names must stay "Cancel Button" and "Accept Button".
            AcceptButton.GetScript<USEventHandler<Notification>>().ClickEvent += new System.EventHandler<ScriptEventArgs<Notification>>(OnSetReply);

            // grab the specific notification description
            TextField = owner.FindWidget("Text") as UITextArea;

            // set all children widget visible
            SetChildrenState(owner, true);
            initTimes++;

        }

    }

    /// <summary>
    /// Set state of UI components
    /// </summary>
    private void SetChildrenState(UIWidget widget, bool state)
    {
        // make sure the UIWidget is visible
        if (!widget.visible)
        {
            widget.visible = true;
        }

        // don't hook up buttons to events
        widget.enabled = false;

        // if the UIWidget is a button, set its visibility and enabled state
        UIButton button = widget as UIButton;
        if (button != null)
        {
            button.visible = state;
            button.SetState(UIButton.State.Enabled, state);
        }

        if (widget.children != null)
        {
            foreach (UIWidget child in widget.children)
            {
                SetChildrenState(child, state);
            }
        }
    }
    

    /// <summary>
    /// Sets Notification text and icon on button click
    /// </summary>
    public void OnSetReply( object obj, System.EventArgs eta )
    {
        
        var button = obj as UIButton;

        if (button != null)
        {
            // Any type other than a home invite gets the friend request wording, including quest
            // invites.
            if (button.name == "Cancel Button")
            {
                if ( mNotification.notificationType == NotificationTypes.HomeInvitation )
                {
                    SetIconFace( "Icon DeniedRequestNotification" );
                    TextField.text = "Invite request declined";                     
                }
                else
                {
                    SetIconFace( "Icon DeniedRequestNotification" );
                    TextField.text = "Friend request declined";
                }
            }
            else if (button.name == "Accept Button")
            {
                if ( mNotification.notificationType == NotificationTypes.HomeInvitation )
                {
                    SetIconFace( "Icon AcceptedRequestNotification" );
                    TextField.text = "Invite request accepted";                    
                }
                else
                {
                    SetIconFace( "Icon AcceptedRequestNotification" );
                    TextField.text = "Friend request accepted";
                }
            }

            // disable all buttons
            SetChildrenState(owner, false);
            notificationIcon.visible = false;

            // send a trigger to the showupseq
            EventReceiver.TriggerEvent("NotificationExit: Click", owner.name);
        }        
    }
}
