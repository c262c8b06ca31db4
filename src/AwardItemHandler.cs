/*
 * Shows a reward pop-up for an awarded player item once the screen is free. ProcessItem stores the
 * item and subscribes to FrameUpdate. Each frame the handler waits until no loading screen,
 * fishing UI or announcements menu is up, then unsubscribes and loads the reward layout with the
 * item as its parameter. OnLayoutLoaded builds the layout, shows the item name, starts the icon
 * load and registers the accept button. Pressing the button clears the awarded flag, builds the
 * item into the inventory and reloads the matching inventory page.
 */
using UnityEngine;

internal class AwardItemHandler
{
    private const string cAwardFile = "UI/Layouts/PrivazaWorldReward_Layout.txt";

    private GSFPlayerItem mPlayerItem;
    private EventDelegate mButtonPressed;

    public void ProcessItem(GSFPlayerItem playerItem)
    {
        mPlayerItem = playerItem;
        NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
    }

    private void FrameUpdate(float delta)
    {
        if (!AWLoadingScreen.isActive && !FishingGameState.fishingUIActive && HUDManager.Instance.GetCurrentMenu() != HUDManager.MenuState.Announcements)
        {
            // Unsubscribing before the load means the layout is requested only once per
            // ProcessItem.
            NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
            DownloadManager.LoadAsset(cAwardFile, 0, OnLayoutLoaded, typeof(TreeNode), mPlayerItem, false, false, false, null, OnLayoutError);
        }
    }

    private void OnLayoutLoaded(string path, System.Object node, System.Object param)
    {
        // The item comes from the parameter given to LoadAsset, not from mPlayerItem.
        GSFPlayerItem playerItem = (GSFPlayerItem)param;

        mButtonPressed = new EventDelegate();
        mButtonPressed.eventName = "AcceptButtonPressed: Click";
        mButtonPressed.callback = ButtonPressedHandler;
        mButtonPressed.param = playerItem;
        EventReceiver.RegisterEvent(mButtonPressed);

        HUDManager.Instance.ToggleNotifications(true);
        UIManager.Instance.SerializeFrom(node as TreeNode);

        string itemName = string.Format(Localization.Instance.Get("LOC_Reward_Description"), playerItem.item.name);
        EventReceiver.TriggerEvent("RewardName", itemName);

        // The icon arrives asynchronously, and OnTextureLoaded forwards it only if it is a
        // Texture2D.
        DownloadManager.LoadAsset(playerItem.icon, OnTextureLoaded, typeof(Texture2D), null, false, false);
        SoundManager.Instance.Play(SoundManager.Instance.GetClip("SFX_SPZ_free_play_account_pop_up_2d"), SoundManager.VolumeSource.Sounds, false);
    }

    private void OnLayoutError(string path, System.Object node, System.Object param)
    {
        // A failed layout load clears the awarded flag just as pressing accept does.
        PlayerStatsUpdater.Instance.itemAwarded = false;
    }

    private void OnTextureLoaded(string path, System.Object obj, System.Object param)
    {
        if (obj != null && obj is Texture2D)
        {
            EventReceiver.TriggerEvent("RewardImage", (Texture2D)obj);
        }
    }
    
    private void ButtonPressedHandler(System.Object param)
    {
        // Unregistering first stops a repeated click from running this handler again.
        EventReceiver.UnregisterEvent(mButtonPressed);
        HUDManager.Instance.ToggleNotifications(false);
        PlayerStatsUpdater.Instance.itemAwarded = false;

        // With no item, the flags are still reset but nothing is added to the inventory.
        if (param == null) return;
        GSFPlayerItem playerItem = (GSFPlayerItem)param;
        
        ItemBase item = InventoryManager.Instance.BuildGSFItem(playerItem, true);
        if (item != null)
        {
            ItemFilterType filterType = InventoryManager.Instance.GetItemFilterType(item);
            USPopulateInventoryGrid.Instance.HighlightedBoughtItem = item.playerItem.item.oid;
            USPopulateInventoryGrid.Instance.HighlightedSoldItem = null;

            // An Invalid filter type skips the inventory reload, though the highlight above is
            // still set.
            if (filterType != ItemFilterType.Invalid)
                InventoryManager.Instance.GetInventory(
                   USPopulateInventoryGrid.Instance.OnInventoryLoaded,
                   filterType, false);
        }
    }
}
