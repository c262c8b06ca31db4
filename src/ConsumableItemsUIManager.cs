using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// This manager is for dealing with the the UI elements displayed for items that are "consumable".
/// </summary>
public class ConsumableItemsUIManager
{
    private const int cMaxNumItems = 3; // The maximium number of supersnacks that we will show to the user
    private const string cConsumablesLayout = "UI/Layouts/Consumables_Layout.txt";
    private const string cConsumablesCancelLayout = "UI/Layouts/Supersnack_Layout.txt";
    /// <summary>
    /// Structure containing GSFPlayerItem.oid ~ DateTime
    /// </summary>
    private Dictionary<GSFOID, DateTime> mConsumableItemTimes = new Dictionary<GSFOID, DateTime>();

    private Dictionary<string, Texture2D> mConsumableIcons = new Dictionary<string, Texture2D>();

    bool mUILoaded = false;
    List<GSFPlayerItem> mConsumableItems = new List<GSFPlayerItem>();

    /// Whether the UI should be visible or not (we can't just view the widget and check its
    /// enabled/visible status because widgets aren't loaded until after the asset is fully downloaded.
    private bool mUIVisible = true;
    private DateTime mDisplayTime = DateTime.MinValue;

    GSFPlayerItem mConsumableItem = null;

    private EventDelegate mIconClicked;
    private EventDelegate mCancelClicked;

    /// <summary>
    /// Keep track of the loaded icon information so that it can use be used when the UI layout is loaded
    /// </summary>
    private struct IconData
    {
        public string url;
        public int index;
    }

    public ConsumableItemsUIManager()
    {
    }

    public void Initialize()
    {
        // Setup the events for when the user presses one of the icons.
        mIconClicked = new EventDelegate();
        mIconClicked.eventName = "ConsumableIconPressed: Click";
        mIconClicked.callback = new EventDelegate.EvntDelegate(this.OnConsumableIconClicked);
        EventReceiver.RegisterEvent(mIconClicked);

        mCancelClicked = new EventDelegate();
        mCancelClicked.eventName = "CancelConsumableItem: Click";
        mCancelClicked.callback = new EventDelegate.EvntDelegate(this.OnDialogueButtonClicked);
        EventReceiver.RegisterEvent(mCancelClicked);

        NotificationService<float>.AddListener("FrameUpdate", FrameUpdateHandler);

    }

    /// <summary>
    /// Resets mUIVisible to true and clears cached expiry times and icons, so a later Update
    /// reloads the layout and restarts timers from unitsToExpire.
    /// </summary>
    public void CleanUp()
    {
        mUILoaded = false;
        mUIVisible = true;

        mConsumableItemTimes.Clear();
        mConsumableIcons.Clear();

        if (mIconClicked != null)
        {
            EventReceiver.UnregisterEvent(mIconClicked);
        }

        if (mCancelClicked != null)
        {
            EventReceiver.UnregisterEvent(mCancelClicked);
        }

        NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdateHandler);
    }

    /// <summary>
    /// Update this manager with a sorted list of items.
    /// </summary>
    /// <param name="items"></param>
    public void Update(List<GSFPlayerItem> items)
    {
        mConsumableItems.Clear();

        foreach (GSFPlayerItem item in items)
        {
            if (item.item.itemCategories != null)
            {
                foreach (GSFItemCategory category in item.item.itemCategories)
                {
                    // An item with both consumable categories is added twice and fills two slots.
                    if (category.name == ItemCategory.ConsumableVanity.ToString() ||
                        category.name == ItemCategory.ConsumableAbility.ToString() )
                    {
                        mConsumableItems.Add(item);
                    }
                }
            }
        }

        // The layout is requested only until it has loaded. Updates that arrive before then only
        // refresh the list, and ProcessItems runs once the layout arrives.
        if (mUILoaded)
        {
            ProcessItems();
        }
        else
        {
            // Load up the UI Layout
            DownloadManager.LoadAsset(cConsumablesLayout, OnConsumablesLayoutLoaded, typeof(TreeNode), null, true);
        }
    }

    public void RemoveItem(GSFOID playerItemId)
    {
        mConsumableItemTimes.Remove(playerItemId);
    }

    public void Show(bool show)
    {
        mUIVisible = show;
        EventReceiver.TriggerEvent("ShowConsumables", show);
    }

    /// <summary>
    /// Event Handler for when the UI layout is loaded.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="node"></param>
    /// <param name="param"></param>
    private void OnConsumablesLayoutLoaded(string path, System.Object node, System.Object param)
    {
        mUILoaded = true;
        UIManager.Instance.SerializeFrom((TreeNode)node);
        // Replays the visibility requested before the widgets existed, since Show events sent
        // earlier had no widgets to reach.
        Show(mUIVisible);
        ProcessItems();
    }

    public void ProcessItems()
    {
        int count = 0;
        bool currentItemValid = false;
        if (mConsumableItems.Count > 0)
        {
            DateTime now = DateTime.Now;
            foreach (GSFPlayerItem pItem in mConsumableItems)
            {
                if (mConsumableItem != null && pItem.oid == mConsumableItem.oid)
                {
                    currentItemValid = true;
                }

                count++;

                // Widget indices run from 1 to the number of items. The loop does not stop at
                // cMaxNumItems, so more items fire event names beyond "ShowConsumable3".
                EventReceiver.TriggerEvent("ShowConsumable" + count, true);

                // Get this item's expiration time
                if (!mConsumableItemTimes.ContainsKey(pItem.oid))
                {
                    // The expiry is fixed the first time an item is seen, relative to this call.
                    // Later Update calls keep that first deadline unless RemoveItem clears it.
                    // unitsToExpire is cast to int seconds.
                    DateTime time = now + new TimeSpan(0, 0, pItem.unitsToExpire);
                    mConsumableItemTimes.Add(pItem.oid, time);
                }

                Texture2D t = null;
                if (pItem.icon != null)
                {
                    if (mConsumableIcons.TryGetValue(pItem.icon.fullUrl, out t))
                    {
                        // Icon for this consumable type is already loaded
                        EventReceiver.TriggerEvent("ConsumableImage" + count, t);
                    }
                    else
                    {
                        IconData idata = new IconData();
                        idata.url = pItem.icon.fullUrl;
                        idata.index = count;
                        // The slot index travels with the request so OnIconLoaded can set the
                        // matching slot's image. Several slots with the same URL each start their
                        // own load until one is cached.
                        DownloadManager.LoadAsset(pItem.icon.fullUrl, OnIconLoaded, typeof(Texture2D), idata);
                    }
                }
            }
        }

        // Hides the unused slots above count. With zero items, all of slots 1 to 3 are hidden.
        for (int i = count + 1; i <= cMaxNumItems; i++)
        {
            EventReceiver.TriggerEvent("ShowConsumable" + i, false);
        }

        // If the item shown in the cancel dialog is no longer in the list, the dialog is closed
        // and the player is resumed.
        if (mConsumableItem != null && ! currentItemValid)
        {
            HUDManager.Instance.RemoveCancelConsumableWindow();
            USResumePlayer.ResumePlayer();
        }
    }

    /// <summary>
    /// Looks up the consumable item remaining time of the item.
    /// </summary>
    /// <param name="playerItemId">The player item id</param>
    /// <returns>The number of seconds that remain for this item</returns>
    public int GetItemTime(GSFOID playerItemId)
    {
        int ret = -1;
        DateTime time = DateTime.MinValue;
        if (mConsumableItemTimes.TryGetValue(playerItemId, out time))
        {
            // Difference in seconds
            ret = (int)Math.Max(Math.Round((time - DateTime.Now).TotalSeconds), 0);
        }
        return ret;
    }

    /// <summary>
    /// Handler for when an icon texture is loaded.
    /// </summary>
    /// <param name="path"></param>
    /// <param name="texture"></param>
    /// <param name="param"></param>
    private void OnIconLoaded(string path, System.Object texture, System.Object param)
    {
        if (texture != null && texture is Texture2D)
        {
            Texture2D t = (Texture2D)texture;
            IconData idata = (IconData)param;
            EventReceiver.TriggerEvent("ConsumableImage" + idata.index, t);
            // Duplicate loads of the same URL can finish more than once. The check stops
            // Dictionary.Add from throwing on the second one.
            if(! mConsumableIcons.ContainsKey(idata.url))
            {
                mConsumableIcons.Add(idata.url, t);
            }
        }
        else
        {
            Debugger.LogError("Invalid texture data for consumable");
        }
    }

    /// <summary>
    /// Event Handler for when the user clicks on one of the icons. 
    /// </summary>
    /// <param name="param"></param>
    private void OnConsumableIconClicked(object param)
    {
        // Cleared before the asynchronous load so that a stale selection is never used if the
        // clicked index turns out invalid.
        mConsumableItem = null;
        DownloadManager.LoadAsset(cConsumablesCancelLayout, OnConsumablesCancelLayoutLoaded, typeof(TreeNode), param, false);
    }

    /// <summary>
    /// Load up the cancel UI when the player clicks on consumable icon
    /// </summary>
    /// <param name="path"></param>
    /// <param name="node"></param>
    /// <param name="param"></param>
    private void OnConsumablesCancelLayoutLoaded(string path, System.Object node, System.Object param)
    {
        // Stop the message queue before we do so that any reward messages that were queued
        // behind the consumable menu are now shown 
        RewardSequenceAsyncManager.Instance.StopSequence();

        UIManager.Instance.SerializeFrom((TreeNode)node);

        UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Supersnack_Layout") as UIFrame;
        // Dialog widgets are looked up by this fixed name, and the same name is used to remove the
        // frame in OnDialogueButtonClicked.
        UIManager.Instance.InsertFrontFrameAt(frame, 0);

        HUDManager.Instance.ToggleCancelConsumables(true);
        EventReceiver.TriggerEvent("ShowCancelButtons", true);

        // Get the consumable item
        string arg = (string)param;
        int index = 0;
        // param is the 1-based slot number as a string. Anything unparsable or out of range leaves
        // mConsumableItem null, so the dialog shows no item.
        if(mConsumableItems.Count > 0 && 
            int.TryParse(arg, out index) && index >= 1 && index <= mConsumableItems.Count)
        {
            GSFPlayerItem item = mConsumableItems[index - 1];
            mConsumableItem = item; 
            // Get the name and description text
            List<GSFAsset> textAssets;
            if(item.item.assetMap.TryGetValue("Text", out textAssets) && textAssets.Count > 0)
            {
                GSFAsset textAsset = textAssets[0];
                DownloadManager.LoadAsset(textAsset.fullUrl, OnConsumableItemDataLoaded, typeof(TreeNode), null, false);
            }
            else
            {
                Debugger.LogError("Missing JSON data for consumable");
            }

            // Set the large icon image
            Texture2D t = null;
            // The large image is set only if the icon texture has already been cached.
            if(item.icon != null && mConsumableIcons.TryGetValue(item.icon.fullUrl, out t))
            {
                EventReceiver.TriggerEvent("ConsumableItemImage", t);
            }
        }
    }

    /// <summary>
    /// Hand handler for when the consumable item data is loaded. 
    /// </summary>
    /// <param name="path"></param>
    /// <param name="node"></param>
    /// <param name="param"></param>
    private void OnConsumableItemDataLoaded(string path, System.Object node, System.Object param)
    {
        if(node != null && node is TreeNode && ((TreeNode)node).children != null)
        {
            foreach (TreeNode child in ((TreeNode)node).children)
            {
                if (child.TagIs("Name"))
                {
                    EventReceiver.TriggerEvent("ConsumableItemName", child.AsString());
                }
                else if (child.TagIs("Description"))
                {
                    EventReceiver.TriggerEvent("ConsumableItemDescription", child.AsString());
                }
            }
        }
        else
        {
            Debugger.LogError("Invalid JSON data for consumable");
        }
    }

    /// <summary>
    /// Event Handler for when the user clicks on one icon and the confirmation UI appears
    /// </summary>
    /// <param name="param"></param>
    private void OnDialogueButtonClicked(object param)
    {
        UIFrame frame = UIManager.Instance.root.FindWidget("root uiwidget Supersnack_Layout") as UIFrame;
        UIManager.Instance.RemoveFrontFrame(frame);

        HUDManager.Instance.ToggleCancelConsumables(false);

        // Check to see if the user clicked yes for cancelling this item
        if ((string)param == "True" && mConsumableItem != null)
        {
            InventoryManager.Instance.CancelConsumableItem(mConsumableItem.oid, mConsumableItem.item.oid, OnConsumableItemCancelled);
        }
        else
        {
            mConsumableItem = null;
        }
    }


    /// <summary>
    /// Event Handler for when the cancel item call has completed.
    /// </summary>
    /// <param name="success"></param>
    private void OnConsumableItemCancelled(bool success)
    {
        // The selection is cleared whether or not the cancel succeeded.
        mConsumableItem = null;
    }

    /// <summary>
    /// Handler for when the 1000 milliseconds passes and we should update the timers for
    /// each visible icon on the HUD
    /// </summary>
    /// <param name="delta"></param>
    private void FrameUpdateHandler(float delta)
    {
        DateTime now = DateTime.Now;

        // Early out for speed
        if (mConsumableItems.Count > 0)
        {
            // Timers refresh at most once per second. mDisplayTime starts at DateTime.MinValue, so
            // the first frame that has items always refreshes.
            if ((now - mDisplayTime).TotalMilliseconds >= 1000.0)
            {
                bool remove = false;
                GSFOID removeItemId = null;
                GSFOID removePlayerItemId = null;
                mDisplayTime = now;

                // Go through each item time to update the text fabel that shows the duration left
                for (int i = 0; i < mConsumableItems.Count; ++i)
                {
                    int timeLeft = 0;
                    DateTime expireTime = DateTime.MinValue;
                    // An item with no time entry keeps timeLeft at 0. It shows 00:00 and stage 0
                    // but is not cancelled again.
                    if (mConsumableItemTimes.TryGetValue(mConsumableItems[i].oid, out expireTime))
                    {
                        TimeSpan span = expireTime - now;
                        timeLeft = (int)Math.Max(Math.Round(span.TotalSeconds), 0);

                        // Only the first expired item found in this pass is cancelled and has its
                        // time entry removed. Any other item that expired in the same second keeps
                        // its entry and is cancelled on a later pass.
                        if (timeLeft == 0 && !remove)
                        {
                            mConsumableItemTimes.Remove(mConsumableItems[i].oid);
                            removeItemId = mConsumableItems[i].item.oid;
                            removePlayerItemId = mConsumableItems[i].oid;
                            remove = true;
                        }
                    }


                    // The label is minutes and seconds, each padded to two digits. For example,
                    // 125 seconds shows "02:05" and 3725 seconds shows "62:05". Minutes are not
                    // capped at 59.
                    string timeLeftText = (timeLeft / 60).ToString("D2") + ":" + (timeLeft % 60).ToString("D2");
                    EventReceiver.TriggerEvent("ConsumableItemTime" + (i + 1), timeLeftText);

                    if (mConsumableItem != null 
                        && mConsumableItems[i].oid == mConsumableItem.oid 
                        && HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.CancelConsumables)
                    {
                        EventReceiver.TriggerEvent("ConsumableItemDuration", timeLeftText);
                    }

                    // Choose the amount of time to calculate the percent
                    int totalExpireTime = 20;
                    int mDecayDuration = mConsumableItems[i].item.decayDuration;
                    if(mDecayDuration > 0)
                    {
                        // Round the decay by adding half the decayduration so that we can start
                        // showing the stage sooner
                        totalExpireTime = (20 * timeLeft + mDecayDuration/2) / mDecayDuration;
                    }

                    // timeLeft can exceed decayDuration, which would push the stage past 20. The
                    // clamp keeps the sprite name within "Icon SnackTimer0" to "Icon
                    // SnackTimer20".
                    totalExpireTime = Mathf.Clamp(totalExpireTime, 0, 20);
                    EventReceiver.TriggerEvent("ConsumableStage" + (i + 1), "Icon SnackTimer" + totalExpireTime);
                }

                // We do this after going through the list of time since we cancel this consumable and it will get removed from this manager.
                // removing it while we're still iterating through would cause a problem.
                if (remove)
                {
                    // Invalidate timer now that it expired
                    InventoryManager.Instance.CancelConsumableItem(removePlayerItemId, removeItemId, RemoveConsumableHandler);
                    // Returning right after the cancel call means the list is not touched again in
                    // this tick, even if the cancel changes it.
                    return;
                }
            }
        }
    }

    private void RemoveConsumableHandler(bool success)
    {
    }
}
