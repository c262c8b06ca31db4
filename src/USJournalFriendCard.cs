/*
 * Handles input on one journal friend or NPC card. A left-button release on a card with friend
 * data plays a sound and asks JournalCardsManager to show the matching card. Only friend cards
 * then report the click through the registered selection callback. Hovering swaps the cursor
 * faces, and ShowAsSelected hides the "ZingCard" child while the card is selected.
 */
using UnityEngine;

internal class USJournalFriendCard : UIScript
{
	public delegate void OnSelectCardChangeDelegate(USJournalFriendCard selectedCard, System.Object param);
	
	private const string UNSELECTED_CARD_NAME = "ZingCard";

	public JournalFriendsDO.Friend friendData = null;
	public Journal.Cards cardType;
	private OnSelectCardChangeDelegate mOnSelectionChange = null;

	private object mCallbackParam;

	public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
	{
		base.OnMouseButton(key, pos, isDown);

		// Acting on release rather than press, and only with friend data, means empty cards stay
		// silent.
		if (key == KeyCode.Mouse0 && isDown == false && friendData != null)
		{
			SoundManager.Instance.PlayMapped("JournalNPCFriendsTab:onMouseClick", SoundManager.VolumeSource.Sounds);
			
			switch (cardType)
			{
				case Journal.Cards.Npc:
					JournalCardsManager.Instance.ShowNpcCard(friendData);
					break;
					
				case Journal.Cards.Friend:
					JournalCardsManager.Instance.ShowFriendCard(friendData);
					if (mOnSelectionChange != null)
					{
						mOnSelectionChange(this, mCallbackParam);
					}
					break;
			}
		}
	}

	public override void OnHover(bool isOverWidget)
	{
		base.OnHover(isOverWidget);

		// Without a USAWCursor script on the cursor, hovering leaves the cursor unchanged.
		USAWCursor cursor = UIManager.Instance.cursor.GetScript<USAWCursor>();
		
		if (cursor == null)
		{
			return;
		}

		if (isOverWidget == true)
		{
			cursor.SetFaces(CursorManager.buttonOverFace, CursorManager.buttonClickFace);
		}
		else
		{
			cursor.ResetFaces();
		}
	}

	/// <summary>
	/// Shows the card again without the sound or selection callback that a click gives.
	/// </summary>
	public void UpdateCard()
	{
		switch (cardType)
		{
			case Journal.Cards.Npc:
				JournalCardsManager.Instance.ShowNpcCard(friendData);
				break;

			case Journal.Cards.Friend:
				JournalCardsManager.Instance.ShowFriendCard(friendData);
				break;
		}
	}

	public void ShowAsSelected(bool selected)
	{
		UIWidget unselectedSprite = owner.FindWidget(UNSELECTED_CARD_NAME);

		if (unselectedSprite != null)
		{
			unselectedSprite.visible = !selected;
		}
	}

	public void AssignOnSelectionChangeCallback(OnSelectCardChangeDelegate callback, object param)
	{
		// A new callback replaces the previous one; param is handed back unchanged on each
		// friend-card click.
		mOnSelectionChange = callback;
		mCallbackParam = param;
	}
}
