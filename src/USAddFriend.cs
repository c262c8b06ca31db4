/*
 * Handles one friend-finder add button. The player id comes from friendData when it is set,
 * otherwise from the searched player. The button shows whether an invite was already sent. A left
 * click sends the friend request, marks the player invited and refreshes the counters.
 */
using UnityEngine;

public class USAddFriend : UIScript
{
	public	GSFOtherPlayerDetails			friendData;
	public	GSFPlayer						playerAvatarToSearch;
	
	private UITextArea						mButtonText;
	private	UIButton						mButton;
	
	public override void OnInit()
	{
		mButton = owner as UIButton;
		// Requires the owner to be a UIButton with a sibling Button Text; SetButtonText and clicks
		// write to that text.
		mButtonText = mButton.parent.FindWidget("Button Text") as UITextArea;
	}
	
	public void SetButtonText()
	{
		GSFOID playerId;
		if (friendData != null)
		{
			playerId = friendData.playerAvatar.playerID;
		}
		else
		{
			playerId = playerAvatarToSearch.oid;
		}
		bool invited = SuggestFriendCenterGUI.Instance.IsInvited(playerId);

		if (!invited)
		{
			mButtonText.text = Localization.Instance.Get("LOC_Add_Friend");
		}
		else 
		{
			mButtonText.text = Localization.Instance.Get("LOC_Invite_Sent");
		}
	
		mButton.SetState(UIButton.State.Enabled, !invited);
	}
	
	public override void OnMouseClick(KeyCode key, Vector2 pos)
	{
		base.OnMouseClick(key, pos);
		
		if(key == KeyCode.Mouse0)
		{
			GSFOID playerId;
			if (friendData != null)
			{
				playerId = friendData.playerAvatar.playerID;
			}
			else
			{
				playerId = playerAvatarToSearch.oid;
			}
			FriendManager.Instance.ManageFriendByPlayerId(playerId, 0, "Suggested Friend Request");
			mButtonText.text = Localization.Instance.Get("LOC_Invite_Sent");
			// The button is disabled at once, so further clicks send nothing more.
			mButton.SetState(UIButton.State.Enabled, false);

			SuggestFriendCenterGUI.Instance.AddSuggestedPlayer(playerId); 
			FriendManager.Instance.ListLimits();
			FriendManager.Instance.GetFriendshipRequestCounts();

		}
	}
}
