/*
 * Grid entry script for one friend in the mission friend list. OnInit finds the Friend01 text area
 * and, if it exists, calls SetData to show the friend's name and to make the Online widget match
 * the friend's status.
 */
using UnityEngine;

public class USMissionFriend : USFriend
{
    public USMissionFriend()
    {
    }
    
    public override void SetData(bool selected)
    {
        // Does nothing until both the name widget and the friend record are set.
        if (friendName != null && mPlayerFriend != null)
        {
            friendName.text = mPlayerFriend.friendName;
            
             SetOnlineState(mPlayerFriend.friendStatus == (uint)FriendStatus.Online);
        }
    }
    
    protected void SetOnlineState(bool state)
    {
		UIWidget online = owner.FindWidget("Online");
		
        if (online != null)
		{
			online.visible = state;
		}
    }
    
    public override void OnInit()
    {
        friendName = owner.FindWidget("Friend01") as UITextArea;
        if (friendName != null)
        {
            friendName.visible = true;
            SetData(false);
        }
    }
    
    public override void OnDestroy()
    {
    }
    
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
    }

    public void Select()
    {
    }

    public void DeSelect()
    {
    }

    private void RemoveEvents()
    {
    }

}
