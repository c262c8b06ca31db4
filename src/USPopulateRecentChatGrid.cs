/*
 * Fills the recent chat tab with one row per private chat whose partner is in the friend list and
 * whose name matches the search term. Each row gets an empty-widget USFriend script that points
 * back to this grid and shows a notification when that chat has unread messages. Selection and
 * slider changes do nothing here, and the tab handler shows the panel only for the Recent Tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// class for "recent chat" tab
public class USPopulateRecentChatGrid : USPopulateFriendGrid
{
    
    int numberUnread;
    
    protected override void OnFinishedLoading(System.Object param)
	{
		// Populate the grid
		RepopulateGrid();

	}

    protected override void PopulateGrid()
    {
        List<PrivateChat> playerChats =  ChatManager.Instance.privateChats;
        
        // set the start line of the grid at the top of the first cell
        mGrid.mDynamicExpandedRow = -1;
        
        foreach (PrivateChat chat in playerChats)
        {
			GSFPlayerFriend player = GetPlayerId(chat.chatPartner);
				
            // Partners missing from the friend list are skipped; an empty search term matches
            // everyone, otherwise the lowercased friend name must contain the term.
            if (player != null && ((string.IsNullOrEmpty(SearchTerm)) ? true : player.friendName.ToLower().Contains(SearchTerm)))
            {
                // The counter is reset for each row, so the notification reflects only this chat.
                numberUnread = 0;
                
                UIGridItem item = mGrid.AddWidget<UIGridItem>("Grid Item", false);
                item.SerializeFrom(mGrid.emptyGridItemTemplate);
                item.enabled = true;

                USFriend friend = item.AddScript<USFriend>();
                friend.IsEmptyWidget = true;

				if(player != null)
				{
					friend.playerFriend = player;
				}
                if(chat.HasUnReadChat())
                          numberUnread++;
                friend.notificaitonDisplay= (numberUnread>0);
                friend.mGridScript = this;
            }
        }

        mGrid.SetDirty();
    }
    
    private void OnItemHover(UIWidget widget, bool isOverWidget)
    {
        if (isOverWidget)
        {
            (widget as UISubPicture).SetFace("Panel TopBlue", true);
            
        }
        else
        {
            (widget as UISubPicture).SetFace("", true);
            
        }
        
    }
    
    private GSFPlayerFriend GetPlayerId(GSFOID playerId)
    {
		foreach (GSFPlayerFriend friend in FriendManager.Instance.playerFriends)
        {
            // Linear search by player id, returning null when the partner is not a friend.
            if (friend.friendPlayerId == playerId)
            {
                return friend;
            }
        }
      
        return null;
    }

    public override void Select(USFriend friendScript)
    {
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
    }
    
    public override void OnValueChange()
	{
	}
	
	public override void OnTabClicked(System.Object obj, EventArgs eas)
	{
		OnTabDisplay(obj);
	}
	
	
	protected override void OnTabDisplay(System.Object param)
	{
		
		UIWidget button = param as UIWidget;
		
		string name = button.name;
		// Clicking the Recent Tab also turns off the shuttle on the tab button's tween.
		if (name == "Recent Tab")
		{
            (button as UiTweenButton).GetScript<USTweenSubPicture>().SetShuttle(false);
			owner.parent.visible = true;
		}
		else
		{
			owner.parent.visible = false;
		}
		
	}

}
