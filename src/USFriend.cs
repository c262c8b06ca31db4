using UnityEngine;

/// <summary>
/// One friend in a friends grid: shows the friend's name ("Friend01"), whether they are online
/// ("Online") and whether they have unread messages ("Notification"), and hands a click on the
/// row to its grid, which expands the row (Select).
/// </summary>

public class USFriend : UIScript
{
	// Whether the row is still the collapsed (empty template) row
	public bool IsEmptyWidget = false;

	// Whether setting playerFriend fills the row's widgets
	public bool getDetails = true;

	// Whether the row's widgets are filled only the first time a friend is set
	public bool OneTimeAttach = true;

	// Grid the row belongs to
	public USPopulateFriendGrid mGridScript;

	protected GSFPlayerFriend mPlayerFriend;
	protected UITextArea friendName;

	bool mAttached = false;
	bool mNotification = false;

	public GSFPlayerFriend playerFriend
	{
		get { return mPlayerFriend; }
		set
		{
			mPlayerFriend = value;

			if (getDetails && (!OneTimeAttach || !mAttached))
			{
				SetData(false);
			}
			else
			{
				ShowFriend();
			}
		}
	}

	/// <summary>
	/// Whether the friend's unread-message marker shows.
	/// </summary>

	public bool notificaitonDisplay
	{
		get { return mNotification; }
		set
		{
			mNotification = value;
			UIWidget marker = (owner != null) ? owner.FindWidget("Notification") : null;
			if (marker != null) marker.visible = value;
		}
	}

	public override void OnInit()
	{
		if (mGridScript == null && owner.parent != null) mGridScript = owner.parent.GetScript<USPopulateFriendGrid>();

		friendName = owner.FindWidget("Friend01") as UITextArea;
		if (friendName != null) friendName.visible = true;

		SetData(false);
	}

	/// <summary>
	/// Fill the row's widgets from the friend.
	/// </summary>

	public virtual void SetData(bool selected)
	{
		if (owner == null || mPlayerFriend == null) return;

		ShowFriend();
		mAttached = true;
	}

	/// <summary>
	/// The friend's name and whether they are online, as the collapsed row shows them too.
	/// </summary>

	void ShowFriend()
	{
		if (owner == null || mPlayerFriend == null) return;

		if (friendName == null) friendName = owner.FindWidget("Friend01") as UITextArea;
		if (friendName != null) friendName.text = mPlayerFriend.friendName;

		UIWidget online = owner.FindWidget("Online");
		if (online != null) online.visible = (mPlayerFriend.friendStatus == (int)GSFOnlineStatus.GSFValue.ONLINE);
	}

	/// <summary>
	/// Called by the grid when this row has been expanded.
	/// </summary>

	public void Select()
	{
		SetData(true);
	}

	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		if (mGridScript != null) mGridScript.Select(this);
	}
}
