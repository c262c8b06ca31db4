/*
 * Friend picker grid for missions. Activate subscribes to FriendListUpdateEvent and requests the
 * active friend list, and each update goes to the base UpdateFriendList. PopulateGrid builds one
 * item per friend, each carrying a USMissionFriend script. GetSelectedFriends reads the Select
 * checkbox of every item.
 */
using System.Collections.Generic;

public class USMissionFriendsList : USPopulateFriendGrid
{
    
    public USMissionFriendsList()
    {
    }
    
    public override void OnInit()
    {
        base.OnInit();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Also unsubscribes here, so a list destroyed without a Deactivate call stops receiving
        // updates.
        NotificationService<List<GSFPlayerFriend>>.RemoveListener("FriendListUpdateEvent",HandleFriendListUpdate);  
    }
    
    public void Activate()
    {
        NotificationService<List<GSFPlayerFriend>>.AddListener("FriendListUpdateEvent",HandleFriendListUpdate);
        
        FriendManager.Instance.GetActiveFriendList();
    }
    
    public void Deactivate()
    {
        NotificationService<List<GSFPlayerFriend>>.RemoveListener("FriendListUpdateEvent",HandleFriendListUpdate);
    }

    private void HandleFriendListUpdate(List<GSFPlayerFriend> list)
    {
        UpdateFriendList(list);
    }

    protected override void PopulateGrid()
    {
        foreach (GSFPlayerFriend friend in mCurrentList)
        {
            // Item names are built from the friend's oid.
            UIGridItem item = mGrid.AddWidget<UIGridItem>("Grid Item" + friend.oid, false);
            item.SerializeFrom(mGrid.gridItemTemplate);
            item.enabled = true;
            
            USMissionFriend script = item.AddScript<USMissionFriend>();
            script.playerFriend = friend;
        }
        
        mGrid.SetDirty();
    }
    
    public List<GSFOID> GetSelectedFriends()
    {
        List<GSFOID> list = new List<GSFOID>();
        List<UIWidget> children = mGrid.children;
        if (children == null || children.Count == 0)
        {
            return list;
        }
        
        foreach (UIWidget w in children)
        {
            USMissionFriend script = w.GetScript<USMissionFriend>();
            if (script == null)
            {
                continue;
            }
            
            UICheckbox checkbox = w.FindWidget("Select") as UICheckbox;
            if (checkbox == null)
            {
                continue;
            }
            if (checkbox.GetState(UICheckbox.State.Checked))
            {
                // Reading the selection clears it: each checked box is unchecked as its friend's
                // player id is collected, so a repeat call with no new checks returns an empty
                // list.
                checkbox.SetState(UICheckbox.State.Checked,false);
                list.Add(script.playerFriend.friendPlayerId);
            }
        }
        return list;
    }
    
}
