/*
 * Renders the public chat log as a scrolling grid of text rows. PopulateGrid adds each entry of
 * the public chat log through AddMessageToLog, which is public and can also add one new message at
 * a time. Each row gets a colour and a short name prefix chosen by sender type and a height
 * measured from its text. It is followed by a blank "Empty Item" row that the next add removes.
 * Colours, the full-message radius and the row cap come from the layout through OnSerializeFrom.
 */
using System;
using UnityEngine;

public class USPopulatePublicChatGrid : USPopulateDynamicGrid
{
	private Color mFriendTextColor;
	private Color mPlayerTextColor;
	private Color mStrangerTextColor;
	private Color mSystemTextColor;
	private Color mNPCTextColor;

    /// <summary>
    /// -1 means no cap; a Max Entry node in the layout sets one.
    /// </summary>
    private int mMaxNumEntries = -1;

	public void AddMessageToLog(ChatEntry entry)
	{
        if (mGrid.children != null && mGrid.children.Count > 0)
        {
            // Remove the trailing "Empty Item".
            UIWidget lastItem = mGrid.children[mGrid.children.Count - 1];
            // Only a trailing row named Empty Item is removed, so each add leaves exactly one
            // blank row at the end.
            if (lastItem.name == "Empty Item")
            {
                mGrid.children.Remove(lastItem);
            }            
            // With a cap, the oldest row is dropped once the count, measured after the blank row
            // is gone, reaches it: cap 50 with 50 rows removes one, and the new message brings it
            // back to 50.
            if (mMaxNumEntries >= 0 && mGrid.children.Count >= mMaxNumEntries)
            {
                UIWidget earliestItem = mGrid.children[0];
                mGrid.children.Remove(earliestItem);
            }
        }
		
		
		UIGridItem item = mGrid.AddWidget<UIGridItem>("Grid Item", false);
		item.SerializeFrom(mGrid.gridItemTemplate);
		
		// find the chat text and set it
		UITextArea text = (item.FindWidget("ChatText")) as UITextArea;
		// When the text area exists, senders are checked in order: NPC entry, system entry, the
		// local player, a friend, then any other player.
		if (text == null)
        {
            Debug.LogWarning("Could not find Chat text!");
        }
		else
		{
			// Set text color based on who we are chatting with
			if (entry is NPCChatEntry)
			{
				text.textColor = mNPCTextColor;
				text.text = ((NPCChatEntry)entry).npcName + ": ";
			}
			else if (entry is SystemMessageEntry)
			{
				text.textColor = mSystemTextColor;
				text.text = "[System]: ";
			}
			else if (entry.SenderID == ClientManager.Instance.player.oid)
			{
				text.textColor = mPlayerTextColor;
				// don't use full name of players
				string playerName = ClientManager.Instance.player.playerName;
				// Only the part before the first space is shown, so "Ann Lee" becomes "Ann: "; a
				// name with no space, or one starting with a space, is kept whole.
				int nameBreakpoint = playerName.IndexOf(' ');
				if (nameBreakpoint > 0)
					playerName = playerName.Substring(0, nameBreakpoint);
					
				text.text = playerName + ": ";
				
			}
			else if (FriendManager.Instance.playerFriendsDict.ContainsKey(entry.SenderID.ToString()))
			{
				text.textColor = mFriendTextColor;
				
				// find the name associated with this player's id.
				GSFPlayerFriend friend = FriendManager.Instance.playerFriendsDict[entry.SenderID.ToString()];
				if (String.IsNullOrEmpty(friend.friendName))
				{
					text.text = "defaultname: ";
				}
				else
				{
					// don't use full name of players
					string friendName = friend.friendName;
					int nameBreakpoint = friendName.IndexOf(' ');
					
					if (nameBreakpoint > 0)
						friendName = friendName.Substring(0, nameBreakpoint);
					
					text.text = friendName + ": ";
				}
			}
			else
			{
				text.textColor = mStrangerTextColor;
				
				// find the name associated with this player's id.
				string chatGuyName = PlayerInstancesManager.Instance.GetOtherWorldName(entry.SenderID);
				// Players with no known name fall back to the literal defaultname prefix.
				if (String.IsNullOrEmpty(chatGuyName))
				{
					text.text = "defaultname: ";
				}
				else
				{
					// don't use full name of players
					string nonFriendName = chatGuyName;
					int nameBreakpoint = nonFriendName.IndexOf(' ');
					if (nameBreakpoint > 0)
						nonFriendName = nonFriendName.Substring(0, nameBreakpoint);
					text.text = nonFriendName + ": ";
				}
			}
			
			
			// Display message
			text.text += entry.rawMessage;
							
			// Resize text
			float textHeight = text.font.GetHeight(text.text, item.gridItemSize.x);	
			Rect newRect = text.region.rect;
			newRect.height = textHeight;
			
			text.region.SetRect(text.region.left.mAbsolute, text.region.top.mAbsolute, item.gridItemSize.x, textHeight);
			item.gridItemSize = new Vector2(item.gridItemSize.x, textHeight);		
			item.SetDirty();
		}
		
		item.enabled = true;
        // A blank row follows every message, keeping a spare row at the end of the grid.
        AddEmptyEntry();
		mGrid.SetDirty();

		OnUpdateSliderPosition();
	}
    
    private void AddEmptyEntry()
    {
		UIGridItem item = mGrid.AddWidget<UIGridItem>("Empty Item", false);
        item.SerializeFrom(mGrid.gridItemTemplate);
		item.enabled = true;
		
		mGrid.SetDirty();        
    }

	protected override void PopulateGrid()
	{
		mGrid.inverseUpdate = true;
		
		foreach(ChatEntry entry in ChatManager.Instance.publicChat.chatLog)
		{
			AddMessageToLog(entry);
		}
	}
	
	// Slider position is based on the length of grid
	// If grid length is larger than the calculated height
	private void OnUpdateSliderPosition()
	{
		float gridLength = mGrid.dynamicSize.y;
		if (gridLength > mGrid.region.calculatedHeight)
		{
			// When the content overflows, the slider switches between 0 and 0.0001, so each call
			// assigns a value different from the current one.
			mSlider.value = (mSlider.value==0.0f) ? 0.0001f : 0.0f;			
		}
	}
	
	public override void OnValueChange()
	{
		mGrid.SetDirty();
	}
	
	protected override void OnFinishedLoading(System.Object param)
	{
		(owner as UIGridDynamicLength).isResizable = false;
	}
	
	
	public override void OnSerializeFrom(TreeNode node)
	{
		if( node.TagIs("Friend Color"))
		{
			mFriendTextColor = node.AsColor();
		}
		else if( node.TagIs("Stranger Color"))
		{
			mStrangerTextColor = node.AsColor();
		}	
		else if( node.TagIs("System Color"))
		{
			mSystemTextColor = node.AsColor();
		}
		else if( node.TagIs("Player Color"))
		{
			mPlayerTextColor = node.AsColor();
		}
		else if( node.TagIs("NPC Color"))
		{
			mNPCTextColor = node.AsColor();
		}
		else if( node.TagIs("Full Message Radius"))
		{
			// Full Message Radius is passed on to the public chat rather than kept here.
			ChatManager.Instance.publicChat.SetFullMessageRadius(node.AsFloat());
		}
        else if (node.TagIs("Max Entry"))
        {
            mMaxNumEntries = node.AsInt();
        }
        else
        {
            // Any tag not listed above is handled by the base class.
            base.OnSerializeFrom(node);
        }
	}

}
