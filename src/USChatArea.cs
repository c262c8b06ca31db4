/*
 * Binds a UIInput widget to the public chat. On init it takes over PublicChat.inputField and it
 * restores the previous field on destroy. While focused, it blocks player input and forwards
 * Return releases to PublicChat.HandleInput, and a click on the QuickChat widget moves focus into
 * this field.
 */
using UnityEngine;


public class USChatArea : UIScript
{
    private const string mDefaultText = "Click here or press Enter to chat...";
    private UIInput input;
    private UIInput prevInput;
    protected EventDelegate mChatFocusEvent;

	/// <summary>
	/// Caps input at 128 characters; keeping the previous input field lets OnDestroy hand it back.
	/// </summary>
	public override void OnInit ()
	{
        input = owner as UIInput;
        input.maxChar = 128;
        input.defaultText = mDefaultText;
        input.cursorColor = Color.black;

        prevInput = ChatManager.Instance.publicChat.inputField;
        ChatManager.Instance.publicChat.inputField = input;

        mChatFocusEvent = new EventDelegate ();
		mChatFocusEvent.eventName = "ShiftFocus: Click";
		mChatFocusEvent.callback = new EventDelegate.EvntDelegate (OnShiftFocus);
		EventReceiver.RegisterEvent (mChatFocusEvent);
	}

	void OnShiftFocus(object param) {
		UIWidget w = param as UIWidget;
		if (w != null)
		{
			if (w.name == "QuickChat")
				UIManager.Instance.GiveFocusTo(owner);
		}
		
	}

    public override void OnDestroy()
    {
        base.OnDestroy();

		EventReceiver.UnregisterEvent(mChatFocusEvent);

        ChatManager.Instance.publicChat.inputField = prevInput;
    }

    public override void OnFocus(bool hasFocus)
    {
        ChatManager.Instance.publicChat.usingChat = hasFocus;
        // Clears the placeholder when focus arrives while the text still equals it.
        if (hasFocus && input.text == mDefaultText)
        {
            input.defaultText = string.Empty;
        }
        // Player controls ignore input for as long as the field has focus.
        PlayerController.ignoreInput = hasFocus;
    }

    public override void OnKey(KeyCode key, bool isDown)
    {
        // Acts only when Return is released; keypad Enter is not forwarded here.
        if (key == KeyCode.Return && isDown == false)
        {
            ChatManager.Instance.publicChat.HandleInput(KeyCode.Return);
        }
    }

    /// <summary>
    /// On release of Enter or keypad Enter, gives the field focus in two cases: when the HUD is
    /// visible, no modal window is open and the wheel game is not the current menu, or when one of
    /// the listed menus is current, whatever the modal state. Returns true only when focus was
    /// given.
    /// </summary>
    private bool handleChatFocus(KeyCode key, bool isDown)
    {
        if ((key == KeyCode.Return) ||
            (key == KeyCode.KeypadEnter)) // Numpad enter
        {
            if (!isDown)
            {
                HUDManager.MenuState currentMenu = HUDManager.Instance.GetCurrentMenu();
                if ((!UIManager.Instance.IsModalWindowOpen() && USHUDInterface.IsVisible && currentMenu != HUDManager.MenuState.WheelGame)
                    || currentMenu == HUDManager.MenuState.Task
                    || currentMenu == HUDManager.MenuState.Microgame
                    || currentMenu == HUDManager.MenuState.WorldShop
                    || currentMenu == HUDManager.MenuState.NPCShop
                    || currentMenu == HUDManager.MenuState.HomeShop
                    || currentMenu == HUDManager.MenuState.MultiPlayer)
                {
                    UIManager.Instance.GiveFocusTo(input);
                    return true;
                }
            }
        }
        return false;
    }
}
