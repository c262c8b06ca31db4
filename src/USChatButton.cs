/*
 * Registers its owner button as the public chat's button, starting disabled, and forwards mouse
 * clicks to public chat input handling.
 */
using UnityEngine;

public class USChatButton : UIScript 
{
	private UIButton button;
	
	public override void OnInit()
	{
		button = owner as UIButton;
		button.SetState(UIButton.State.Enabled, false);
		
		ChatManager.Instance.publicChat.chatButton = button;		
	}
	
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		ChatManager.Instance.publicChat.HandleInput(key);
	}
}
