using UnityEngine;

// Base class that provides the pure virtual methods, callbacks and properties for
// providing services relating to loading and displaying a message dialog box instance.
// The callbacks for the buttons are defined in the derived classes as are the actual
// UI files. 
public abstract class MessageDialog
{
    protected const string  mTitleChangeEventName   = "MessageDialog Title Text Change";    // event meaning the title has changed
    protected const string  mMessageChangeEventName = "MessageDialog Message Text Change";  // event triggered when the message has changed
    protected const string  mTimedMessageChangeEventName = "MessageDialog Timed Message Text Change";  // event triggered when the message has changed
    
    public delegate void OnMessageClick();      // needed for setting the btn callbacks
    public delegate void OnMessageClose();      // needed when you need the dialog to be destroyed consequence of a button press

    protected string    mLayoutFile;            // needed for loading the _correct_ UI layout file
    protected string    mLayoutFileRoot;        // the "root" is needed for destruction purposes
    protected string    mTitle;                 // holds the title that will be shown on the dialog
    protected string    mMessage;               // holds the message that will be shown on the dialog
    /// <summary>
    /// This is set only once the layout has loaded. Setters check it to decide whether to send
    /// change events immediately.
    /// </summary>
    protected bool      mIsDisplayed;           // have we loaded the UI controls? Has someone called display?
    
    protected UIFrame   mFrontFrame;
    protected string    mHeaderFace;            // the face of the header icon for the layout

    protected MessageDialog()
    {
    }

    public bool IsDisplayed
    {
        get
        {
            return mIsDisplayed;
        }
    }

    public string LayoutFileRoot
    {
        get
        {
            return mLayoutFileRoot;
        }
    }

    public string headerFace {
        get {
            return mHeaderFace;
        }
        // Setting the face updates the header icon straight away if the frame is already loaded.
        set {
            mHeaderFace = value;
            UpdateHeaderIcon();
        }
    }

    public virtual void SetTitle(string title)
    {
        if (title != null)
        {
            mTitle = title;

            // if the dialog has already been loaded, then trigger the title change event
            if (mIsDisplayed)
            {
                EventReceiver.TriggerEvent(mTitleChangeEventName, mTitle);
            }
        }
    }

    public virtual void SetMessage(string message)
    {
        if (message != null)
        {
            mMessage = message;

            // if the dialog has already been loaded, then trigger the message change event
            if (mIsDisplayed)
            {
                EventReceiver.TriggerEvent(mMessageChangeEventName, mMessage);
            }
        }
    }

    public virtual string GetMessage()
    {
        return mMessage;
    }

    // The delegate used for the LoadAsset method
    protected virtual void OnLayoutLoadComplete(string path, object treeNode, object param)
    {
        MessageDialog messageDialog = param as MessageDialog;
        if (messageDialog == null)
        {
            UnityEngine.Debug.LogWarning("param is not of type MessageDialog");
            return;
        }
        UIManager.Instance.SerializeFrom(treeNode as TreeNode);

        UIFrame messageDialogFrame = mLayoutFileRoot != null ? UIManager.Instance.root.FindWidget(mLayoutFileRoot) as UIFrame : null;
        mFrontFrame = messageDialogFrame;
        // Index 0 places the dialog in front of every other front frame.
        UIManager.Instance.InsertFrontFrameAt(messageDialogFrame, 0); // Insert new window at index 0, so it's in front of all windows.

        if (mTitle != null)
        {
    		EventReceiver.TriggerEvent(mTitleChangeEventName, mTitle);
        }
        if (mMessage != null)
        {
            // Timed warnings listen on their own message event name.
            if (messageDialog is TimedWarningMessage)
            {
                EventReceiver.TriggerEvent(mTimedMessageChangeEventName, mMessage);
            }
            else
            {
                EventReceiver.TriggerEvent(mMessageChangeEventName, mMessage);
            }
        }

        UITextArea messageTextArea = messageDialogFrame != null ? messageDialogFrame.FindWidget("MessageText") as UITextArea: null;
        if (messageTextArea != null) {
            // The message is measured at a width of 334. textDelta is then the spare height: the
            // old area height minus the text height plus an 8-pixel margin. For example, an area
            // of 100 with text of 40 gives 100 - 48 = 52.
            float textDelta = messageTextArea.font.GetHeight(mMessage, 334f);
            Rect messageTextAreaSize = messageTextArea.relativeRect;
            messageTextAreaSize.height = textDelta;
            textDelta = messageTextArea.relativeRect.height - (textDelta + 8);
            messageTextArea.relativeRect = messageTextAreaSize;
            messageTextArea.SetDirty();

            UISubPicture panelMain = messageDialogFrame.FindWidget("Panel Main", true) as UISubPicture;
            if (panelMain != null) {
                Rect front = panelMain.relativeRect;
                // The panels shrink by textDelta. A negative delta, from text taller than the
                // area, grows them instead.
                front.height -= textDelta;
                panelMain.relativeRect = front;
                panelMain.SetDirty();
            }
            UISubPicture whiteInlay = messageDialogFrame.FindWidget("White Inlay", true) as UISubPicture;
            if (whiteInlay != null) {
                Rect inlay = whiteInlay.relativeRect;
                inlay.height -= textDelta;
                whiteInlay.relativeRect = inlay;
                whiteInlay.SetDirty();
            }
            UIWidget panelButtons = messageDialogFrame.FindWidget("Panel Button", true);
            if (panelButtons != null) {
                Rect btnContainer = panelButtons.relativeRect;
                // The buttons move up by the same delta so they stay under the shortened text.
                btnContainer.y -= textDelta;
                panelButtons.relativeRect = btnContainer;
                panelButtons.SetDirty();
            }
            UIWidget messageframeChild = messageDialogFrame.children[0];
            // The first child is moved down by half the delta, rounded. With a delta of 52 it
            // moves 26, which keeps the shorter dialog centred.
            messageframeChild.region.SetTop(messageframeChild.region.top.mRelative, messageframeChild.region.top.mAbsolute + Mathf.Round(textDelta/2));

            messageDialogFrame.SetDirty();

            UpdateHeaderIcon();
        }

        // The flag is set before OnDisplayed, so overrides that call setters there take the
        // loaded-dialog path.
        mIsDisplayed = true;
        OnDisplayed();
    }

    private void UpdateHeaderIcon () {
        // It needs a root name and a non-empty face. The icon is resized to the face's own size at
        // its current position.
        if (mLayoutFileRoot != null && !string.IsNullOrEmpty(mHeaderFace))
        {
            UIFrame messageDialogFrame = UIManager.Instance.root.FindWidget(mLayoutFileRoot) as UIFrame;
            if (messageDialogFrame != null) {
                UISubPicture headerIconPic = messageDialogFrame.FindWidget("HeaderNotifications") as UISubPicture;
                if (headerIconPic != null) {
                    headerIconPic.SetFace(mHeaderFace);
                    headerIconPic.region.SetRect(headerIconPic.region.left.mAbsolute,
                                                 headerIconPic.region.top.mAbsolute,
                                                 headerIconPic.face.size.x,
                                                 headerIconPic.face.size.y);
                }
            }
        }
    }

    // This method is used to kick off the loading of the custom layout file.
    public virtual void Display()
    {
		// Clicking is re-enabled so that the dialog's buttons can receive input.
		Mouse.Instance.clickingEnabled = true;

        DownloadManager.LoadAsset(    mLayoutFile,
                                      OnLayoutLoadComplete,
                                      typeof(TreeNode),
                                      this);
    }

    // When a dialog is dismissed (presses the close button) this
    // method needs to be called. It will probably be overridden in the
    // derived class but it must always be called since it provides information
    // that is required if the dialog is displayed again
    public void MarkAsNotDisplayed()
    {
        mIsDisplayed = false;
    }
    
    // While this method is not mandatory, it is strongly encouraged to implement this method
    // to ensure is that the tear down of the class goes smoothly.
    public virtual void OnDestroy()
    {
        if (mFrontFrame != null) {
            UIManager.Instance.RemoveFrontFrame(mFrontFrame);
            mFrontFrame = null;
        }
        mIsDisplayed = false;
    }

    // This method destroys the ENTIRE ui frame (both good and bad)
    public void DestroyWindow()
    {
        UIFrame messageDialogFrame = mLayoutFileRoot != null ? UIManager.Instance.root.FindWidget(mLayoutFileRoot) as UIFrame : null;

        if (messageDialogFrame != null)
        {
            messageDialogFrame.DestroySelf();
        }
    }

    // This method is used to provide some additional configuration when a
    // custom layout file is used, since the UI is actually downloaded on demand
    // this method can be used to override the event handling or button callbacks
    // and texts since the objects will be available after the UI file has been loaded.
    public virtual void OnDisplayed()
    {
    }
}
