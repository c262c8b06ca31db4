/*
 * Shows the collection-complete popup for one collection once the game is idle. Load stores the
 * collection and subscribes to per-frame updates. Each frame the handler checks that no player
 * task, dressing load, DressZing or notification menu, reward sequence, fishing UI, multiplayer
 * quest, trading UI, building reward or item award is active. Only then does it unsubscribe, stop
 * the async reward sequence and request the layout. When the layout arrives it is built into the
 * UI, the close button is wired, and the name and first award are pushed to it through named
 * events. On the facebook host, collections with an achievement name also get a share button.
 */
using UnityEngine;

public class USCollectionCompletionUI
{
    private CollectionsManager.Collection mCollection;
    private EventDelegate mButtonsHandler;
    private EventDelegate mShareButtonHandler;
    
    public void Load(CollectionsManager.Collection collection)
    {
        mCollection = collection;
        
        if (mCollection != null)
        {
            // Waiting on the frame event defers the popup until nothing else holds the screen; a
            // null collection never subscribes, so nothing is shown.
            NotificationService<float>.AddListener("FrameUpdate", FrameUpdateHandler);
        }
        else
        {
            Debugger.LogError("USCollectionCompletionUI: Invalid collection");
        }
    }

    private void FrameUpdateHandler(float delta)
    {   
        if (TaskController.Instance.currentPlayerTask == null && !USDressingArea.loading && 
            !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.DressZing) && 
            !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Notification) &&  
            !RewardSequenceManager.Instance.isActive && !FishingGameState.fishingUIActive && 
            !QuestManager.Instance.isMultiplayerRunning && !TradingManager.Instance.uiOpen && 
            !BuildingTaskHandler.rewardingActive && !PlayerStatsUpdater.Instance.itemAwarded )
        {

            // Unsubscribing before the load keeps later frames from requesting the layout again
            // while the download is pending.
            NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdateHandler);
            RewardSequenceAsyncManager.Instance.StopSequence();
            DownloadManager.LoadAsset("UI/Layouts/CollectionComplete_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
        }
    }

    private void OnLayoutLoaded(string path, System.Object node, System.Object param)
    {
        if (node != null && node is TreeNode)
        {
            HUDManager.Instance.ToggleNotifications(true);
                
            UIManager.Instance.SerializeFrom(node as TreeNode);
            
            mButtonsHandler = new EventDelegate();
            mButtonsHandler.eventName = "CollectionCloseButtonPressed: Click";
            mButtonsHandler.callback = OnButtonPressed;
            EventReceiver.RegisterEvent(mButtonsHandler);

            // Populate UI
            EventReceiver.TriggerEvent("CollectionNameText", mCollection.name);
            // With no awards, the reward fields stay empty and the share button is never set up.
            if (mCollection.awards.Count > 0)
            {
                // Loaded award data is pushed straight to the layout; otherwise the callbacks
                // below fill it in as the assets arrive.
                if (mCollection.dataLoaded)
                {
                    EventReceiver.TriggerEvent("RewardItemText", mCollection.awards[0].text);                    
                    EventReceiver.TriggerEvent("RewardItemImage", mCollection.awards[0].image);
                }
                else
                {
                    // The callbacks receive the award index, store each result into that award and
                    // push it to the layout.
                    RulePropertyParser.PopulateRuledAssets(mCollection.awards, OnAwardPictureLoaded, OnAwardTextLoaded, false);
                }
                
                 if (GameSettings.host == Host.facebook && !string.IsNullOrEmpty(mCollection.steamAchievementName))
                 {
                    UIWidget widget = UIManager.Instance.root.FindWidget("ExternalSiteShareBtn", true);
                    widget.visible = true;
                    mShareButtonHandler = new EventDelegate();
                    mShareButtonHandler.eventName = "ShareButtonPressed: Click";
                    mShareButtonHandler.callback = OnShareButtonPressed;
                    EventReceiver.RegisterEvent(mShareButtonHandler);
                 }
            }            
        }
        else
        {
            Debugger.LogError("USCollectionCompletionUI: Invalid layout file");
        }
    }
    
    private void OnAwardPictureLoaded(int index, Texture2D image)
    {
        mCollection.awards[index].image = image;
        EventReceiver.TriggerEvent("RewardItemImage", image);
    }
    
    private void OnAwardTextLoaded(int index, TreeNode treeNode)
    {
        if (treeNode.children != null)
        {
            foreach (TreeNode node in treeNode.children)
            {
                // Every child tagged Name is applied in turn, so if several exist the last one is
                // what stays.
                if (node.TagIs("Name"))
                {
                    mCollection.awards[index].text = node.AsString();
                    EventReceiver.TriggerEvent("RewardItemText", node.AsString());
                }
            }
        }
        else
        {
            Debugger.LogWarning("USCollectionCompletionUI: Empty JSON file for item " + index);
        }
    }
    
    private void OnButtonPressed(System.Object param)
    {
        if (mButtonsHandler != null)
        {
            EventReceiver.UnregisterEvent(mButtonsHandler);
        }
		EventReceiver.TriggerEvent("CloseCollectionCompletionUI", null);
		HUDManager.Instance.ToggleNotifications(false);                        
        // HUD notifications are released in every case; a non-null event parameter also opens the
        // journal on the Collections tab with this collection selected.
        if (param != null)
        {
            JournalManager.Instance.collectionId = CollectionsManager.Instance.FindCollectionByName(mCollection.name);
            JournalManager.Instance.Toggle(true, Journal.Tabs.Collections, false);            
        }
    }

    private void OnShareButtonPressed(System.Object param)
    {
        if (mShareButtonHandler != null)
        {
            EventReceiver.UnregisterEvent(mShareButtonHandler);
        }
        // The share handler was unregistered just above, so one click shares once.
        FacebookAPI.shareOpenGraph(mCollection.steamAchievementName, false);
		EventReceiver.TriggerEvent("CloseExternalSiteShareBtn", null);
    }
}
