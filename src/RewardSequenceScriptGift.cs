using UnityEngine;

/* 
 * RewardSequenceScriptGift class, 
 * a program (script) that is loaded from the reward sequence
 * this base script should be derived off when creating new scripts
 * the script will be loaded at runtime from the Reward Sequence editor
 *
 * This script is the script for reward menus, it is a window that when popped up 
 * shows an icon and based on the button pressed either puts the respective item 
 * somehow into the inventory onto the player.
 */

public class RewardSequenceScriptGift : RewardSequenceBaseScript
{
    private string mEventType;

    private string mCollectionName = string.Empty;

    // Constructor
    public RewardSequenceScriptGift()
    {

    }

    public override void StartScript(string root, Callback callback)
    {
        base.StartScript(root, callback);

        // Setup events
        mButtonsHandler = new EventDelegate();
        // Listens for a fixed event name, so every item button in the layout must raise
        // "ItemButtonPressed: Click" and pass its tag as a string.
        mButtonsHandler.eventName = "ItemButtonPressed: Click";
        mButtonsHandler.callback = OnButtonPressed;
        EventReceiver.RegisterEvent(mButtonsHandler);

        TaskController.Instance.currentTask.Reward.LoadFirstAsset(OnFirstAssetLoaded, TaskController.Instance.TaskErrorCallback);
    }

    /// <summary>
    /// Call Load for texture
    /// </summary>
    /// <param name="gameObject"></param>
    /// <param name="treeNode"></param>
    private void OnFirstAssetLoaded(GameObject gameObject, TreeNode treeNode)
    {
        if (treeNode != null && treeNode.children != null)
        {
            string mName = string.Empty;

            foreach (TreeNode tn in treeNode.children)
            {
                if (tn.TagIs("Name"))
                {
                    mName = tn.AsString();
                }
                else if (tn.TagIs("Collection_Name"))
                {
                    mCollectionName = tn.AsString();
                }
            }

            // A non-empty collection name selects the collection panel; otherwise the plain item
            // panel is shown and the other is hidden.
            if (!string.IsNullOrEmpty(mCollectionName))
            {
                EventReceiver.TriggerEvent("CollectionNameText", mCollectionName);
                EventReceiver.TriggerEvent("CollectionItemName", mName);
                EventReceiver.TriggerEvent("ShowCollectionItem", true);
                EventReceiver.TriggerEvent("ShowNoCollectionItem", false);
            }
            else
            {
                EventReceiver.TriggerEvent("NoCollectionItemName", mName);
                EventReceiver.TriggerEvent("ShowCollectionItem", false);
                EventReceiver.TriggerEvent("ShowNoCollectionItem", true);
            }

            // Forward to icon load
            TaskController.Instance.currentTask.Reward.LoadFirstIconAsset(OnIconLoaded);
        }
        else
        {
            // Give up
            CleanUp();
            // Without item data the window is closed at once through CloseMenuUI, and the callback
            // is never called.
            NotificationService<bool>.Notify("CloseMenuUI", true);
        }
    }

    /// <summary>
    /// Used as a callback to load the texture and attach it to the window.
    /// </summary>
    /// <param name="texture"></param>
    private void OnIconLoaded(Texture2D texture)
    {
        if (texture != null && texture is Texture2D)
        {
            if (!string.IsNullOrEmpty(mCollectionName))
            {
                EventReceiver.TriggerEvent("CollectionItemImage", texture);
            }
            else
            {
                EventReceiver.TriggerEvent("NoCollectionItemImage", texture);
            }

            // False still takes the CloseMenuUI listener off, so a later failure notice cannot
            // close the window once it is filled.
            NotificationService<bool>.Notify("CloseMenuUI", false);

            // Upgrade inventory
            mItem = UpdateInventory();

            // Called only after the inventory update, so the appear animation starts with the item
            // already added.
            mCallback();
        }
        else
        {
            // Give up
            CleanUp();
            NotificationService<bool>.Notify("CloseMenuUI", true);
        }
    }

    /// <summary>
    /// Called when the user presses a button on the window as a part of the event handling
    /// </summary>
    /// <param name="param">tag passed in the param (string)</param>
    private void OnButtonPressed(object param)
    {
        mEventType = (string)param;
        // The action is deferred until the sequence finishes and the window has gone; the button
        // tag only chooses it.
        RewardSequenceManager.Instance.onFinishCallback = OnFinish;
        CleanUp();
    }
    /// <summary>
    /// Cleans up this instance.
    /// </summary>
    private void CleanUp()
    {
        if (mButtonsHandler != null)
        {
            EventReceiver.UnregisterEvent(mButtonsHandler);
        }
    }

    /// <summary>
    /// Called from mFinishCallback that is an event from RSM, when finished and
    /// disappearing the reward sequence menu.
    /// </summary>
    private bool OnFinish()
    {
        bool callback = false;

        // A true return tells the manager that this script handles unloading itself, as the frame
        // check below does.
        if (mEventType == "View")
        {
            // Prevent mouse
            Mouse.Instance.clickingEnabled = false;

            // Add frameupdate to check for task completion
            NotificationService<float>.AddListener("FrameUpdate", OnFrameUpdate);
            //If we call unload ourselves, we return true
            callback = true;
        }
        else if (mEventType == "Use")
        {
            callback = UseItem();
        }
        return callback;
    }

    /// <summary>
    /// Trigger the use of the item came with the reward sequence
    /// </summary>
    /// <returns>Come call back or not.</returns>
    private bool UseItem()
    {
        bool callback = false;
        // With no item the type falls back to AvatarItem, which takes the travel branch below.
        ItemFilterType filterType = mItem != null ? InventoryManager.Instance.GetItemFilterType(mItem) : ItemFilterType.AvatarItem;

        if (filterType == ItemFilterType.Clothing)
        {
            // Items not of type Clothing are wrapped in a new Clothing before being put on the
            // player.
            Clothing clothing = mItem is Clothing ? (Clothing)mItem : new Clothing(mItem);
            clothing.OnDroppedOnPlayer(PlayerController.Instance.gameObject);
        }
        else if (filterType == ItemFilterType.ConsumableCategory && (mItem is Consumable))
        {
            Consumable consumable = mItem as Consumable;

            consumable.ApplyConsumable();
        }
        else
        {
            // Outside a zone the loading screen and mouse lock are skipped, yet true is still
            // returned.
            if (ZoneManager.Instance.currentZone != null)
            {
                AWLoadingScreen.isActive = true;
                Mouse.Instance.clickingEnabled = false;
                NotificationService<float>.AddListener("FrameUpdate", OnFrameUpdate);
            }
            callback = true;
        }
        return callback;
    }

    /// <summary>
    /// Called as frame update after pressing View or Use, waits until no player task
    /// is running and then enables the mouse again.
    /// </summary>
    /// <param name="delta"></param>
    private void OnFrameUpdate(float delta)
    {
        // Waits until no player task runs, then restores clicking and stops listening, so the
        // follow-up runs once.
        if (TaskController.Instance.currentPlayerTask == null)
        {
            Mouse.Instance.clickingEnabled = true;
            NotificationService<float>.RemoveListener("FrameUpdate", OnFrameUpdate);

            // During multiplayer the journal and home-yard actions are skipped, but the mouse is
            // still re-enabled.
            if (QuestManager.Instance.isMultiplayerRunning)
                return;

            if (mEventType == "View")
            {
                JournalManager.Instance.collectionId = CollectionsManager.Instance.FindCollectionByName(mCollectionName);
                JournalManager.Instance.Toggle(true, Journal.Tabs.Collections, false);
            }
            else if (mEventType == "Use")
            {
                ZoneManager.Instance.TravelToHomeYard(true, null);
            }
        }
    }

    #region InstanceVariables
    private EventDelegate mButtonsHandler;
    private ItemBase mItem;
    #endregion // InstanceVariables
}
