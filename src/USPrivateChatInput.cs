/*
 * Turns a multiline input into the private chat entry box. It caps input at 256 characters, shows
 * placeholder text while unfocused and empty, and sends on Enter, keypad Enter or the
 * PrivateChatButtonDown click event. Focus also pauses player control and marks the public chat as
 * in use. Sending trims the text and ignores it if empty or still the placeholder. In free play
 * mode it shows a banner instead of sending, and with no active partner it shows a warning; the
 * box is cleared afterwards.
 */
using System;
using UnityEngine;

public class USPrivateChatInput : UIScript
{
	
	protected const string mDefaultText = "Click here to start typing...";
	
	/// <summary>
	/// The setter is empty, so assigning TextInput has no effect.
	/// </summary>
	public string TextInput
	{
		get
		{
			return mTextInput.text;
		}
		
		set
		{
		}
	}
	
	protected UIMultilineInput mTextInput;
	protected EventDelegate mChatEvent;
	
	protected int chatLimit = 256;
	
	public override void OnInit()
	{
		mTextInput = owner as UIMultilineInput;
		
		mTextInput.maxChar = chatLimit;
		
		mTextInput.text = mDefaultText;
		
		mChatEvent = new EventDelegate();
		mChatEvent.eventName = "PrivateChatButtonDown: Click";
		mChatEvent.callback = OnTrigger;
		EventReceiver.RegisterEvent(mChatEvent);
	}
	
	public void resetDefaultText()
	{
		mTextInput.text = mDefaultText;
	}
	
	public override void OnDestroy()
	{	
		// reset the text so it starts from the beginning again.
		mTextInput.text = mDefaultText;
		base.OnDestroy();
		// This removes the click event registered in OnInit.
		EventReceiver.UnregisterEvent(mChatEvent);
	}
	
	public override void OnKey(KeyCode key, bool isDown)
	{
		if (key == KeyCode.Return || key == KeyCode.KeypadEnter)
		{
			OnTrigger(null);
		}
	}
	
	// Handle default text
	public override void OnFocus(bool hasFocus)
    {
		ChatManager.Instance.publicChat.usingChat = hasFocus;
		if (hasFocus)
		{
			// The placeholder is cleared only while untouched, and the text turns black; on blur
			// an empty box gets the grey placeholder back.
			if (mTextInput.text == mDefaultText)
			{
				mTextInput.text = string.Empty;
				
				mTextInput.textColor = Color.black;
			}
			PlayerController.IsUIPaused = true;
		}
		else
		{
			if (string.IsNullOrEmpty(mTextInput.text))
			{
				mTextInput.text = mDefaultText;
				
				mTextInput.textColor = Color.gray;
			}
			PlayerController.IsUIPaused = false;

		}
    }
	
	public virtual void OnTrigger(System.Object param)
	{
		mTextInput.text.Trim();
		mTextInput.text = mTextInput.text.Trim();
		if (mTextInput.text.Length > 0 && mTextInput.text != mDefaultText)
		{
			if (GameSettings.isFreePlayMode)
			{
				mTextInput.text = string.Empty;
				BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.PrivateChat, "private_chat");
				return;
			}
			
			if (ChatManager.Instance.activePrivateChat == null)
			{
				MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "No valid Friend", "No Friend has been chosen to chat");
			}
			else
			{
				ChatManager.Instance.PrivateChat(mTextInput.text, ChatManager.Instance.activePrivateChat.chatPartner);
			}
		}
			
		mTextInput.text = string.Empty;
	}
}
