using UnityEngine;

/*****************************
 * WarningMessage
 *
 * MessageDialog class for a message that requires the user to acknowledge.
*****************************/

public class WarningMessage : MessageDialog {
	private const string mLayoutFileConst = "UI/Layouts/SystemMessage_Layout.txt";
	private const string mLayoutFileRootConst = "root uiwidget SystemMessage_Layout";
	private const string mTitleDefault = "Warning";
	private const string mMessageDefault = "";
	private const string mOKBtnTxtChangeEventName = "WarningMessage OKBtn Text";
	private const string mOKBtnClickEventName = "WarningMessage OKBtn: Click";

	// Declare delegates
	private MessageDialog.OnMessageClick mOnClickOKCallback;

	// Declare Callbacks
	private MessageDialog.OnMessageClose mOnMessageCloseCallback;
	
	private EventDelegate mOKEvent;
	private string mOKBtnTxt;
	
	public MessageDialog.OnMessageClick OnLoaded;
	
	public WarningMessage() {
		mTitle = mTitleDefault;
		mMessage = string.Empty;
		mLayoutFile = mLayoutFileConst;
		mLayoutFileRoot = mLayoutFileRootConst;
	}
	
	/// <summary>
	/// Title and message are stored as given, even if null; the defaults apply only to the
	/// parameterless constructor.
	/// </summary>
	public WarningMessage(string title, string message) {
		mTitle = title;
		mMessage = message;
		mLayoutFile = mLayoutFileConst;
		mLayoutFileRoot = mLayoutFileRootConst;
	}
	
	public void SetOKButtonText(string btnText) {
		// Null text is ignored; the new text is pushed to the window only while displayed,
		// otherwise Display sends it later.
		if (btnText != null) {
			mOKBtnTxt = btnText;
			if (mIsDisplayed) {
				EventReceiver.TriggerEvent(mOKBtnTxtChangeEventName, mOKBtnTxt);
			}
		}
	}
	
	/*
	 * OnOKCallback():
	 *
	 * Calls the OK click callback, if set.
	*/
	public virtual void OnOKCallback(object param) {
		if (mOnClickOKCallback != null) {
			mOnClickOKCallback();
		}
	}
	
	/*
	 * OnDestroy()
	 * 
	 * Called when the object is destroyed.
	*/
	public override void OnDestroy() {
		// The close callback runs before base teardown, while this message's state is still
		// intact.
		if (mOnMessageCloseCallback != null) {
			mOnMessageCloseCallback();
		}
		
		base.OnDestroy();

		// The OK event is unregistered so a later dialog's OK click does not reach this closed
		// one.
		if (mOKEvent != null) {
			EventReceiver.UnregisterEvent(mOKEvent);
		}
	}
	
	public void SetOnOKCallback(MessageDialog.OnMessageClick onClickCallback) {
		// A null callback keeps any existing registration, so Display can call this without
		// clearing it.
		if (onClickCallback == null) {
			return;
		}
		
		// The old registration is removed first so one click never fires the callback twice.
		if (mOKEvent != null) {
			EventReceiver.UnregisterEvent(mOKEvent);
		}
		
		mOKEvent = new EventDelegate();
		
		mOKEvent.eventName = mOKBtnClickEventName;
		mOKEvent.callback = OnOKCallback;
		
		EventReceiver.RegisterEvent(mOKEvent);
		
		mOnClickOKCallback = onClickCallback;
	}
	
	public void SetOnCloseCallback(MessageDialog.OnMessageClose callback) {
		
		mOnMessageCloseCallback = callback;
	}
	
	/// <summary>
	/// Callback is set before text so both are in place whether or not the dialog is already shown.
	/// </summary>
	public void ConfigureOKButton(MessageDialog.OnMessageClick onClickCallback, string btnText) {
		SetOnOKCallback(onClickCallback);
		SetOKButtonText(btnText);
	}
	
	/*
	 * Display()
	 * 
	 * Display override for derived message windows.  Registers the OK callback again
	 * and pushes the OK button text to the displayed window.
	*/
	public override void Display() {
		base.Display();
		
		// Registers the OK event again when shown, since messages queued before display still need
		// it wired up.
		SetOnOKCallback(mOnClickOKCallback);
		
		EventReceiver.TriggerEvent(mOKBtnTxtChangeEventName, mOKBtnTxt);
	}
	
	/*
	 * OnDisplayed()
	 * 
	 * Called when the message dialog is successfully displayed.
	 * Implement as desired.
	*/
	public override void OnDisplayed() {
		if (OnLoaded != null) {
			OnLoaded();
		}
	}

	/*
	 * Closes this message simulating a tap on the "Red Button" used for
	 * closing the message.
	 */
	public void CloseMessage()
	{
		// The window is looked up by its layout root name under the UI root; nothing happens if it
		// is not open.
		UIWidget messageRoot = UIManager.Instance.root.FindWidget(LayoutFileRoot);
		
		if( messageRoot != null )
		{
			UIWidget redButton = messageRoot.FindWidget( "Red Button" );
			
			// this simulates a tap on the red button
			redButton.GetScript<USMessageCloseOnClick>().OnMouseClick( KeyCode.Mouse0, Vector2.zero );
		}			
	}
}
