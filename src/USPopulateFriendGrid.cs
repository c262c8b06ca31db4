/*
 * Fills a dynamic grid with one row per friend, filtered by a search term, and tells registered
 * observers whether anything matched. UpdateFriendList stores and orders the list, online before
 * offline, then calls RepopulateGrid. PopulateGrid adds a placeholder row for each name containing
 * the term and publishes FRIEND_MATCH_EVENT or FRIEND_DOESNT_MATCH_EVENT through notify. Select
 * expands the clicked row to the full template and returns any other expanded row to a
 * placeholder. Changing SearchTerm repopulates the grid, and the nickname lookup notifications
 * clear the term and the state.
 */
using System;
using System.Collections.Generic;

public class USPopulateFriendGrid : USPopulateDynamicGrid, IFriendGridObservable
{
    /// <summary>
    /// These state strings are passed to observers; mCurrentState holds string.Empty instead after
    /// a nickname lookup result.
    /// </summary>
    public static string FRIEND_DOESNT_MATCH_EVENT = "FRIEND_DOESNT_MATCH_EVENT";
    public static string FRIEND_MATCH_EVENT = "FRIEND_MATCH_EVENT";

    protected List<GSFPlayerFriend> mCurrentList;
    protected List<GSFNPC> mCurrentNpcList;
    protected string mSearchTerm = string.Empty;
    protected string mCurrentState = string.Empty;
    /// <summary>
    /// OnDestroy sets this to null, so no observer calls may follow destruction.
    /// </summary>
    protected List<IFriendGridObserver> mObservers = new List<IFriendGridObserver>();

    public string SearchTerm
    {
        get { return this.mSearchTerm; }
        set
        {
            this.mSearchTerm = value;
            // Any expanded row is collapsed before the rows are rebuilt for the new term.
            this.mGrid.mDynamicExpandedRow = -1;
            this.RepopulateGrid();
        }
    }

    public override void OnInit()
    {
        this.mDisplayTabEvent = new EventDelegate();
        this.mDisplayTabEvent.eventName = "DisplayTabEvent: Click";
        // OnTabDisplay reads the callback's param as the clicked tab widget.
        this.mDisplayTabEvent.callback = this.OnTabDisplay;
        this.mDisplayTabEvent.param = null;
        EventReceiver.RegisterEvent(this.mDisplayTabEvent);

        // Links any friend filter input under the parent widget to this grid before base
        // initialisation.
        this.FindGrid(this.owner.parent);

        NotificationService<GSFFindPlayerByNicknameSvc.GSFResponse>.AddListener("FindFriendByWordNameFound", HandleFriendWorldNamefound);
        NotificationService<string>.AddListener("FindFriendByWordNameNotFound", HandleFriendWorldNameNotFound);

        base.OnInit();
    }

    void HandleFriendWorldNameNotFound(string Response)
    {
        // Both lookup results clear the term to null and the state to empty without repopulating.
        // The next PopulateGrid turns the null term into an empty string, which matches every
        // name.
        this.mSearchTerm = null;
        this.mCurrentState = string.Empty;
    }

    void HandleFriendWorldNamefound(GSFFindPlayerByNicknameSvc.GSFResponse Response)
    {
        this.mSearchTerm = null;
        this.mCurrentState = string.Empty;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        NotificationService<GSFFindPlayerByNicknameSvc.GSFResponse>.RemoveListener("FindFriendByWordNameFound", HandleFriendWorldNamefound);
        NotificationService<string>.RemoveListener("FindFriendByWordNameNotFound", HandleFriendWorldNameNotFound);
        if (this.mDisplayTabEvent != null)
        {
            EventReceiver.UnregisterEvent(this.mDisplayTabEvent);
            this.mDisplayTabEvent = null;
        }
        // Observers are removed from a copy, because removing items from the list being enumerated
        // would throw.
        foreach (IFriendGridObserver observerObj in new List<IFriendGridObserver>(this.mObservers))
        {
            this.removeObserver(observerObj);
        }
        this.mObservers = null;
    }

    public void addObserver(IFriendGridObserver pObserver)
    {
        // Duplicates are ignored, so each observer receives at most one update per notify.
        if (!this.mObservers.Contains(pObserver))
        {
            this.mObservers.Add(pObserver);
        }
    }

    public void removeObserver(IFriendGridObserver pObserver)
    {
        if (this.mObservers.Contains(pObserver))
        {
            this.mObservers.Remove(pObserver);
        }
    }

    public void notify()
    {
        foreach (IFriendGridObserver observerObj in this.mObservers)
        {
            // Each observer receives the current state string.
            observerObj.update(this.mCurrentState);
        }
    }

    public void UpdateFriendList(List<GSFPlayerFriend> friendList)
    {        
        string ONLINESTR = "ONLINE";
        string OFFLINESTR = "OFFLINE";
        // A null list is replaced by an empty one, so PopulateGrid can always enumerate it.
        this.mCurrentList = friendList;
        if (this.mCurrentList == null)
        {
            this.mCurrentList = new List<GSFPlayerFriend>();
        }

        // Lists of zero or one friend skip ordering.
        if (this.mCurrentList.Count > 1)
        {
            // First pass: ONLINE sorts before OFFLINE, compared by the status enum member names.
            // Every other pairing compares as equal, so this pass does not order friends within a
            // status.
            this.mCurrentList.Sort(
                delegate(GSFPlayerFriend first, GSFPlayerFriend next)
                {
                    if (first == null || next == null)
                    {
                        return 0;
                    }
                    if (Enum.GetName(typeof(GSFOnlineStatus.GSFValue), first.friendStatus)==ONLINESTR && 
                        Enum.GetName(typeof(GSFOnlineStatus.GSFValue), next.friendStatus)==OFFLINESTR)
                    {
                        return -1;
                    }
                    else if (Enum.GetName(typeof(GSFOnlineStatus.GSFValue), first.friendStatus)==OFFLINESTR &&
                        Enum.GetName(typeof(GSFOnlineStatus.GSFValue), next.friendStatus)==ONLINESTR)
                    {
                        return 1;
                    }
                    else
                    {
                        return 0;
                    }                    
                });

            OnOffLineFriendComparer comparer = new OnOffLineFriendComparer();

            // online
            int firstOnlineStatusPos = -1;
            int lastOnlineStatusPos = -1;
            // offline
            int firstOfflineStatusPos = -1;
            int lastOfflineStatusPos = -1;

            // Records the first index of each status and the last index seen after it. With a
            // single friend of a status, the last index stays -1.
            for (int i = 0; i < this.mCurrentList.Count; i++)
            {
                string status = Enum.GetName(typeof(GSFOnlineStatus.GSFValue), this.mCurrentList[i].friendStatus);
                if (firstOnlineStatusPos < 0)
                {
                    if (status == ONLINESTR)
                    {
                        firstOnlineStatusPos = i;
                    }
                }
                else
                {
                    if (status == ONLINESTR)
                    {
                        lastOnlineStatusPos = i;
                    }
                }

                if (firstOfflineStatusPos < 0)
                {
                    if (status == OFFLINESTR)
                    {
                        firstOfflineStatusPos = i;
                    }
                }
                else
                {
                    if (status == OFFLINESTR)
                    {
                        lastOfflineStatusPos = i;
                    }
                }

            }

            // if there is online player and only 1 online player
            if (firstOnlineStatusPos == 0 && lastOnlineStatusPos < 0)
            {
                lastOnlineStatusPos = firstOnlineStatusPos;
            }
            // if there is offline player and only 1 offline player
            if (firstOfflineStatusPos == 0 && lastOfflineStatusPos < 0)
            {
                lastOfflineStatusPos = firstOfflineStatusPos;
            }

            if (firstOnlineStatusPos >=0 && lastOnlineStatusPos >= 0)
            {
                // Example: statuses ONLINE, ONLINE, ONLINE, OFFLINE, OFFLINE give an online range
                // of 0..2 (count 3) and an offline range of 3..4 (count 2), each sorted by
                // OnOffLineFriendComparer. A lone friend of a status at a nonzero index keeps last
                // at -1, so its one-item range is skipped, which leaves it unchanged anyway.
                this.mCurrentList.Sort(firstOnlineStatusPos, lastOnlineStatusPos - firstOnlineStatusPos + 1, comparer);
            }
            if (firstOfflineStatusPos >= 0 && lastOfflineStatusPos >= 0)
            {
                this.mCurrentList.Sort(firstOfflineStatusPos, lastOfflineStatusPos - firstOfflineStatusPos + 1, comparer);
            }            
        }

        // The expanded row is reset because the rows are rebuilt from the reordered list.
        this.mGrid.mDynamicExpandedRow = -1;
        this.RepopulateGrid();
    }

    protected override void PopulateGrid()
    {
        // Stays true only while no friend has matched, and then selects the DOESNT_MATCH state
        // below.
        bool global_match = true;
        if (this.SearchTerm == null)
        {
            this.mSearchTerm = string.Empty;
        }

        foreach (GSFPlayerFriend friend in this.mCurrentList)
        {
            if (friend.friendName == null)
            {
                UnityEngine.Debug.LogWarning("Missing worldname, probably a dev account");
                continue;
            }
            // Only the friend name is lowercased; the term is compared as stored, and an empty
            // term matches every name.
            bool isMatch = friend.friendName.ToLower().Contains(this.SearchTerm);
            if (isMatch)
            {
                // Each match gets a lightweight placeholder row from emptyGridItemTemplate, and
                // Select swaps in the full template later.
                UIGridItem temp = this.mGrid.AddWidget<UIGridItem>("Grid Item", false);
                temp.SerializeFrom(this.mGrid.emptyGridItemTemplate);
                temp.enabled = true;
                USFriend tempData = temp.AddScript<USFriend>();
                tempData.IsEmptyWidget = true;
                // playerFriend is assigned while getDetails is cleared, and the script's previous
                // getDetails value is put back afterwards.
                bool savedGetDetails = tempData.getDetails;
                tempData.getDetails = false;
                tempData.playerFriend = friend;
                tempData.getDetails = savedGetDetails;
                global_match = false;
            }
        }

        // Observers are notified once per populate, after the grid is marked dirty.
        this.mGrid.SetDirty();
        if (global_match)
        {
            this.mCurrentState = FRIEND_DOESNT_MATCH_EVENT;
        }
        else
        {
            this.mCurrentState = FRIEND_MATCH_EVENT;
        }
        this.notify();
    }

    protected void FindGrid(UIWidget widget)
    {
        // Searches depth-first for UIInput widgets carrying USFilterFriendsList. The children of a
        // UIInput are not searched.
        if (widget is UIInput)
        {
            USFilterFriendsList filter = widget.GetScript<USFilterFriendsList>();
            if (filter != null)
            {
                filter.mSearchGrid = this.owner as UIGridDynamicLength;
            }
        }
        else if (widget.children != null)
        {
            foreach (UIWidget child in widget.children)
            {
                this.FindGrid(child);
            }
        }
    }

    public virtual void Select(USFriend friendScript)
    {
        // Scanning stops at the first row without a USFriend script, so rows after it are neither
        // expanded nor collapsed.
        foreach (UIGridItem item in this.mGrid.children)
        {
            USFriend script = item.GetScript<USFriend>();
            if (script == null)
            {
                break;
            }

            // Is the current item the one I clicked on?
            if (script == friendScript)
            {
                // Extend widget
                this.mGrid.mDynamicExpandedRow = this.mGrid.children.IndexOf(item);

                // If widget is just a default
                if (script.IsEmptyWidget)
                {
                    // Populate widget
                    item.SerializeFrom(this.mGrid.gridItemTemplate);
                    item.isSerialPopup = true;

                    // The row is filled only once; later selections of an already expanded row go
                    // straight to script.Select.
                    script.IsEmptyWidget = false;
                    script.OnInit();
                }

                script.Select();

                // Dirty UI
                this.mGrid.SetDirty();
            }
            // Just make sure that the other widgets are empty default widgets
            else if (script.IsEmptyWidget == false)
            {
                // A previously expanded row is rebuilt from the empty template, and its USFriend
                // is replaced by a new one carrying the same playerFriend.
                item.DestroyAllWidgets();
                item.SerializeFrom(this.mGrid.emptyGridItemTemplate);

                script.IsEmptyWidget = true;
                item.RemoveScript(script);

                USFriend tempData = item.AddScript<USFriend>();
                if (tempData != null)
                {
                    tempData.playerFriend = script.playerFriend;
                }
            }
        }

        // Dirty UI
        this.mGrid.SetDirty();

        this.ResetSliderOffset();
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);
    }

    /// <summary>
    /// Forwards the clicked object to OnTabDisplay and ignores the event arguments.
    /// </summary>
    public virtual void OnTabClicked(object obj, EventArgs eas)
    {
        this.OnTabDisplay(obj);
    }

    protected virtual void OnTabDisplay(object param)
    {
        // Expects param to be the clicked tab widget. Only the tab named Contacts Tab shows the
        // grid's parent and the FriendsList mask; any other tab hides the parent but leaves the
        // mask as it is.
        UIWidget widget = param as UIWidget;
        string widgetName = widget.name;

        if (widgetName == "Contacts Tab")
        {
            this.owner.parent.visible = true;
            UIWidget mask = UIManager.Instance.root.FindWidget("root uiwidget FriendsList_Mask_Layout");
            if (mask != null)
            {
                mask.visible = true;
            }
        }
        else
        {
            this.owner.parent.visible = false;            
        }
    }
}
