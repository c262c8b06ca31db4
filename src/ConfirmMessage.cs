using UnityEngine;


// This class is used to display a confirmation dialog box with Ok and Cancel buttons
public class ConfirmMessage : MessageDialog
{
    private const string    mLayoutFileConst   = "UI/Layouts/UI_Confirmation_Window.txt";
    private const string    mLayoutFileRootConst = "root widget UI_Confirmation_Window";

    private const string    mTitleDefault      = "Confirmation";
    private const string    mMessageDefault    = "Please confirm.";

    /// <summary>
    /// The two text events let the loaded layout pick up button labels. Both are sent again from
    /// OnDisplayed, because sends made before loading may have no listener.
    /// </summary>
    private const string    mConfirmBtnTxtChangeEventName = "ConfirmMessage ConfirmBtn Text";   // after the window has loaded, if the ConfirmBtn text
                                                                                                // needs to change, this event gets triggered
    private const string    mCancelBtnTxtChangeEventName  = "ConfirmMessage CancelBtn Text";    // after the window has loaded, if the CancelBtn text
                                                                                                // needs to change, this event gets triggered
    private const string    mConfirmBtnClickEventName     = "ConfirmMessage ConfirmBtn: Click";// This event gets triggered if the confirm button is clicked
    private const string    mCancelBtnClickEventName      = "ConfirmMessage CancelBtn: Click"; // This event gets triggered if the cancel button is clicked

    private MessageDialog.OnMessageClick    mOnClickConfirmCallback;    // Callback delegate used for the confirm event
    private MessageDialog.OnMessageClick    mOnClickCancelCallback;     // Callback delegate used for the cancel event

    /// <summary>
    /// These are kept so the same delegates can be unregistered on destroy or before
    /// re-registering.
    /// </summary>
    private EventDelegate mConfirmEvent;    // needed to persist the confirm event delegate
    private EventDelegate mCancelEvent;     // needed to persist the cancel event delegate
    
    private string  mConfirmBtnTxt;         // holds the text shown on the confirm button
    private string  mCancelBtnTxt;          // holds the text shown on the cancel button
    

    public ConfirmMessage()
    {
        mTitle      = mTitleDefault;
        mMessage    = mMessageDefault;
        mLayoutFile = mLayoutFileConst;
        mLayoutFileRoot = mLayoutFileRootConst;
    }

    public ConfirmMessage(string title, string message)
    {
        mTitle      = title;
        mMessage    = message;
        mLayoutFile = mLayoutFileConst;
        mLayoutFileRoot = mLayoutFileRootConst;
    }

    // Changes the text shown on the confirm button
    public void SetConfirmButtonText(string btnText)
    {
        if (btnText != null)
        {
            mConfirmBtnTxt = btnText;

            // if the dialog has already been displayed, then trigger the text change event
            if (mIsDisplayed)
            {
                EventReceiver.TriggerEvent(mConfirmBtnTxtChangeEventName, mConfirmBtnTxt);
            }
        }
    }

    // Changes the text shown on the cancel button
    public void SetCancelButtonText(string btnText)
    {
        if (btnText != null)
        {
            mCancelBtnTxt = btnText;

            // if the dialog has already been displayed, then trigger the text change event
            if (mIsDisplayed)
            {
                EventReceiver.TriggerEvent(mCancelBtnTxtChangeEventName, mCancelBtnTxt);
            }
        }
    }

    // When the confirm button is clicked, this method is called and it in turn
    // calls the function pointed to by the mOnClickConfirmCallback
    public virtual void OnConfirmCallback(object param)
    {
        if (mOnClickConfirmCallback != null)
        {
            mOnClickConfirmCallback();
        }
    }

    // When the cancel button is clicked, this method is called and it in turn
    // calls the function pointed to by the mOnClickCancelCallback
    public virtual void OnCancelCallback(object param)
    {
        if (mOnClickCancelCallback != null)
        {
            mOnClickCancelCallback();
        }
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        // Have no longer interest in the events,
        // so unregister
        if (mConfirmEvent != null)
        {
            EventReceiver.UnregisterEvent(mConfirmEvent);
        }
        if (mCancelEvent != null)
        {
            EventReceiver.UnregisterEvent(mCancelEvent);
        }
    }

    // Registers an event with the EventReceiver for the confirm button
    public void SetOnConfirmCallback(OnMessageClick onClickCallback)
    {
        // only bother registering event if this dialog has already been displayed
        // thus its ok to invoke the registration process since this method is also
        // called in the OnDisplayed() method.
        if (mIsDisplayed)
        {
            if (mConfirmEvent != null)
            {
                EventReceiver.UnregisterEvent(mConfirmEvent);
            }
        
            mConfirmEvent = new EventDelegate();
            mConfirmEvent.eventName = mConfirmBtnClickEventName;
            mConfirmEvent.callback = OnConfirmCallback;
        
            EventReceiver.RegisterEvent(mConfirmEvent);
        }

        // The callback is always stored, even before display, so OnDisplayed can register it
        // later.
        mOnClickConfirmCallback = onClickCallback;
    }

    // Registers an event with the EventReceiver for the cancel button
    public void SetOnCancelCallback(OnMessageClick onClickCallback)
    {
        // only bother registering event if this dialog has already been displayed
        // thus its ok to invoke the registration process since this method is also
        // called in the OnDisplayed() method.
        if (mIsDisplayed)
        {
            if (mCancelEvent != null)
            {
                EventReceiver.UnregisterEvent(mCancelEvent);
            }
        
            mCancelEvent = new EventDelegate();
            mCancelEvent.eventName = mCancelBtnClickEventName;
            mCancelEvent.callback = OnCancelCallback;
        
            EventReceiver.RegisterEvent(mCancelEvent);
        }

        mOnClickCancelCallback  = onClickCallback;
    }

    // Used to configure the behaviour of the confirm button
    public void ConfigureConfirmButton(OnMessageClick   onClickCallback,
                                       string           btnText)
    {
        // Null text is ignored by the setter, so the button keeps its previous label.
        SetOnConfirmCallback(onClickCallback);
        SetConfirmButtonText(btnText);
    }

    // Used to configure the behavious of the cancel button
    public void ConfigureCancelButton(OnMessageClick    onClickCallback,
                                      string            btnText)
    {
        SetOnCancelCallback(onClickCallback);
        SetCancelButtonText(btnText);
    }

    // This method is called when MessageDialogManager.Display() is called.
    // It registers the btn callbacks and triggers the btn text change events.
    public override void Display()
    {
        // base.Display only starts an async load, so mIsDisplayed is usually still false here. The
        // registrations below then only store the callbacks.
        base.Display();

        // callbacks or event handling can't be done in the constructor
        // since the associated UI controls won't be loaded at that point
        // so it must be done in the Display method
        // the OnDisplayed() method will be invoked upon load completion
        // and hence will be the method of choice to configure the dialog
        SetOnConfirmCallback(mOnClickConfirmCallback);
        SetOnCancelCallback(mOnClickCancelCallback);

        EventReceiver.TriggerEvent(mConfirmBtnTxtChangeEventName, mConfirmBtnTxt);
        EventReceiver.TriggerEvent(mCancelBtnTxtChangeEventName, mCancelBtnTxt);
    }

    // This method is called as soon as the dialog has been loaded. 
    // It is used to override the OnDisplayed() method of the MessageDialog
    // it is also a good place to configure the button callbacks and texts since
    // it will be only once the dialog is loaded that it will be "fully" accessible.
    public override void OnDisplayed()
    {
        // This runs after mIsDisplayed is set, so each setter now sends its event or registers its
        // delegate with the loaded layout.
        SetCancelButtonText(mCancelBtnTxt);
        SetConfirmButtonText(mConfirmBtnTxt);
        SetOnConfirmCallback(mOnClickConfirmCallback);
        SetOnCancelCallback(mOnClickCancelCallback);
    }
}
