/*
 * A task menu screen that, while open, takes the chat window and public chat grid from the main
 * HUD frame, re-parents them to itself and aligns them under its small chat bar. On close it hands
 * both back and restores their saved positions. OnUpdate watches the chat window's computed
 * top-left corner and realigns both widgets whenever it changes. OnTopMenuChange sets the
 * visibility of this screen and the main HUD for the menu now on top. The USChatArea script moves
 * between the two ChatArea widgets along with the chat.
 */
using UnityEngine;

public class USTaskRootFrame : USMenuScreen
{
	public bool bOpen;

	/// <summary>
	/// Set only by AdjustChatWindow, so OnUpdate starts tracking movement after the first
	/// alignment.
	/// </summary>
	private UIWidget mChatWindow;
	/// <summary>
	/// Starts at zero, so the first update after a window is found at any non-zero position
	/// triggers a realignment.
	/// </summary>
	private Vector2 mPrevChatPosition = Vector2.zero;

	public USTaskRootFrame() { }

	public override void OnInit()
	{
		base.OnInit();

		mMenuId = HUDManager.MenuState.Task;
	}

	public override void OnPostInit(UIWidget widget)
	{
		base.OnPostInit(widget);

		UIButton notificationbtn = owner.FindWidget("NotificationBtn", true) as UIButton;
		notificationbtn.AddScript<USEventHandler<string>>().ClickEvent += new System.EventHandler<ScriptEventArgs<string>>(MessageCenterGUI.Instance.OnMouseClickDelegate);
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);

		if (mChatWindow != null)
		{
			// Both widgets move together, so the grid is realigned by the same shift whenever the
			// window's corner moves.
			if (mChatWindow.region.calculatedLeft != mPrevChatPosition.x ||
				mChatWindow.region.calculatedTop != mPrevChatPosition.y)
			{
				mPrevChatPosition = new Vector2(mChatWindow.region.calculatedLeft, mChatWindow.region.calculatedTop);
				AdjustChatWindow();
			}
		}
	}

	public override void OnTopMenuChange(HUDManager.MenuState topMenu)
	{
		base.OnTopMenuChange(topMenu);

		switch (topMenu)
		{
			case HUDManager.MenuState.Microgame:

				owner.visible = true;
				USHUDInterface.IsVisible = false;

				break;
			case HUDManager.MenuState.WheelGame:
				owner.visible = false;
				USHUDInterface.IsVisible = true;
				break;
			case HUDManager.MenuState.Minigame:

				owner.visible = true;
				USHUDInterface.IsVisible = false;

				UIWidget chatbar = owner.FindWidget("ChatBarSmall");
				UIWidget moneybar = owner.FindWidget("MoneyBarSmall");

				if ((topMenu & HUDManager.MenuState.Minigame) != 0)
				{
					if (chatbar != null) { chatbar.visible = false; }
					if (moneybar != null) { moneybar.visible = true; }
				}
				else
				{
					if (chatbar != null) { chatbar.visible = true; }
					if (moneybar != null) { moneybar.visible = true; }
				}
				break;
			case HUDManager.MenuState.Emotes:
				owner.visible = true;
				USHUDInterface.IsVisible = false;
				break;
			default:
				owner.visible = false;
				USHUDInterface.IsVisible = false;
				break;

		}
	}

	public override void OnOpen()
	{
		base.OnOpen();

		// The chat is borrowed before the screen is shown, so it appears already in place.
		BorrowChatWindow();
		owner.visible = true;
		HUDManager.Instance.MissionHUDVisibility(false);
		// The subscribe button is shown only in free-play mode.
		SetSubscribeBtnVisibility(GameSettings.isFreePlayMode);
		bOpen = true;
	}

	public override void OnClose()
	{
		// The chat goes back to the HUD before the base close runs, while this screen's widgets
		// can still be searched.
		RestoreChatWindow();
		RestoreQuitButton();
		bOpen = false;

		UIWidget chatbar = owner.FindWidget("ChatBarSmall");
		UIWidget moneybar = owner.FindWidget("MoneyBarSmall");

		if (chatbar != null) { chatbar.visible = true; }
		if (moneybar != null) { moneybar.visible = true; }

		HUDManager.Instance.MissionHUDVisibility(true);
		base.OnClose();
	}

	private void BorrowChatWindow()
	{
		UIWidget currentPrimaryFrame = USHUDInterface.Instance.owner;

		if (currentPrimaryFrame != null)
		{
			UIWidget chatWindow = currentPrimaryFrame.FindWidget("ChatWindow");
			if (chatWindow != null)
			{
				// The position is saved before re-parenting, so RestoreChatWindow can put the
				// window back where the HUD had it.
				USPositionSaver positionSaver = chatWindow.GetScript<USPositionSaver>();
				if (positionSaver != null)
				{
					positionSaver.SavePosition();
				}
				chatWindow.ChangeParent(owner);
			}

			UIWidget publicChatGrid = currentPrimaryFrame.FindWidget("PublicChatGrid");
			if (publicChatGrid != null)
			{
				USPositionSaver positionSaver = publicChatGrid.GetScript<USPositionSaver>();
				if (positionSaver != null)
				{
					positionSaver.SavePosition();
				}
				publicChatGrid.ChangeParent(owner);
			}

			// Alignment runs only after both widgets belong to this screen, since AdjustChatWindow
			// searches them under the owner.
			AdjustChatWindow();

			UIWidget chatArea = currentPrimaryFrame.FindWidget("ChatArea");
			if (chatArea != null)
			{
				chatArea.RemoveScript<USChatArea>();
			}
		}

		// This runs even when no HUD frame exists, so this screen's chat area still gets its
		// USChatArea script.
		UIWidget newChatArea = owner.FindWidget("ChatArea");
		if (newChatArea != null)
		{
			newChatArea.AddScript<USChatArea>();
		}
	}

	private void RestoreChatWindow()
	{
		UIWidget oldChatArea = owner.FindWidget("ChatArea");
		if (oldChatArea != null)
		{
			oldChatArea.RemoveScript<USChatArea>();
		}

		// When the HUD frame is missing, the widgets stay under this screen, and the chat area
		// script has already been removed above.
		UIWidget frame = USHUDInterface.Instance.owner;
		if (frame != null)
		{
			UIWidget chatWindow = owner.FindWidget("ChatWindow");
			if (chatWindow != null)
			{
				USPositionSaver positionSaver = chatWindow.GetScript<USPositionSaver>();
				if (positionSaver != null)
				{
					positionSaver.RestorePosition();
				}
				chatWindow.ChangeParent(frame);
			}

			UIWidget publicChatGrid = owner.FindWidget("PublicChatGrid");
			if (publicChatGrid != null)
			{
				USPositionSaver positionSaver = publicChatGrid.GetScript<USPositionSaver>();
				if (positionSaver != null)
				{
					positionSaver.RestorePosition();
				}
				publicChatGrid.ChangeParent(frame);
			}

			UIWidget chatArea = frame.FindWidget("ChatArea");
			if (chatArea != null)
			{
				chatArea.AddScript<USChatArea>();
			}
		}
	}

	private void RestoreQuitButton()
	{
		UIWidget quitButton = owner.FindWidget("ButtonExit");
		if (quitButton != null)
		{
			quitButton.visible = true;
		}
	}

	private void SetSubscribeBtnVisibility(bool visible)
	{
		UIWidget subscribeBtn = owner.FindWidget("Subscribe BTN");
		if (subscribeBtn != null)
		{
			subscribeBtn.visible = visible;
		}
	}


	/// <summary>
	/// The target left edge is the chat bar's left edge, and the target top is top minus the
	/// window's height. For example, with a bar at left 100 and bottom 500, top is 485. A window at
	/// left 40, top 300 and height 200 gives deltaX = 40 - 100 = -60 and deltaY = 300 - (485 - 200)
	/// = 15. Adjust then receives 60 and -15 on all four edges.
	/// </summary>
	public void AdjustChatWindow()
	{
		float left = 0f, top = 0f;

		UIWidget currentPrimaryFrame = USHUDInterface.Instance.owner;
		if (currentPrimaryFrame != null && owner != null &&
			Screen.width > 1 && Screen.height > 1) // Accessing screen size early can sometimes crash, just to be safe...
		{
			UIWidget refWidget = owner.FindWidget("ChatBarSmall");
			if (refWidget != null)
			{
				left = refWidget.region.calculatedLeft;
				top = refWidget.region.calculatedBottom - 15f ; // Adjusted for offset of chat bar
			}

			// The grid reuses the window's deltas. If no ChatWindow is found, they stay zero and
			// the grid does not move.
			float deltaX = 0f, deltaY = 0f;
			mChatWindow = owner.FindWidget("ChatWindow");
			if (mChatWindow != null)
			{
				deltaX = mChatWindow.region.calculatedLeft - left;
				deltaY = mChatWindow.region.calculatedTop - (top - mChatWindow.region.calculatedHeight);
				mChatWindow.Adjust(-deltaX, -deltaY, -deltaX, -deltaY);
			}

			UIWidget publicChatGrid = owner.FindWidget("PublicChatGrid");
			if (publicChatGrid != null)
			{
				publicChatGrid.Adjust(-deltaX, -deltaY, -deltaX, -deltaY);
			}
		}
	}
}
