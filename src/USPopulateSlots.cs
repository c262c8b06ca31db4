using System.Collections.Generic;

/// <summary>
/// This script in conjunction with the script "USSlotWindow.cs", contains the logic needed to populate the "example1_SlotWindow" using the "PopulateSlots" event.
/// This script takes the active Avatar currently worn stored in the playerAvatar.items map and assigns it to each corresponding ItemType mapping into the
/// "example1_SlotWindow". It also calls "AssetTracker.Instance.RegisterTracker" to load the needed asset for the items icon, set to the two character limited
/// criteria "IC" stored in the ItemType csv.
/// 
/// NOTE: The assets are bundled in their own AssetBundles. Because of this, we have to register the asset to be tracked and loaded from a central location
/// stored in the highest widget within the UI. Once the the asset is loaded, there are delegates to call the script associated with the widget, belonging
/// to the widget the asset registered with.
/// 
/// If you'd like to learn more, look at the calls listed in the "AssetTracker.cs" class and the calls structured in the "example1.csv".
/// </summary>
public class USPopulateSlots : GameEvents
{
    #region Methods
    /// <summary>
    /// Outfits are allowed, or free play is on: slot windows are filled from what is currently
    /// worn. Otherwise the avatar is reset to outfit 0, undressed on the server and in the scene,
    /// and every saved outfit is cleared.
    /// </summary>
    public override void FireEvent(object param)
    {
        AvatarAssets assets = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;

        // Initiate all slot windows of a player's current outfit
        if (assets.gsfPlayerAvatar.avatar.maxOutfits > 0 || GameSettings.isFreePlayMode)
        {
            // A missing worn outfit is replaced with a new Outfit that has no Init call, so the
            // loop may find nothing to show.
            if (assets.currentlyWorn == null)
                assets.currentlyWorn = new Outfit();

            foreach (var pair in assets.currentlyWorn.Clothes)
            {
                // do we display this item?
                GSFPlayerItem item = pair.Value;

                // if the player item is empty, just remove what's there
                if (item == null)
                {
                    DetachIcon(pair.Key);
                }
                else
                {
                    // otherwise, display the correct icon
                    var newItem = InventoryManager.Instance.GetItemById(item.oid);
                    if (newItem == null)
                        newItem = InventoryManager.Instance.BuildGSFItem(item, false);

                    newItem.isWorn = true;
                    // Assets are loaded before AttachIcon so the item's icon is available when the
                    // slot is shown.
                    newItem.LoadAssets(new List<ItemBase>());
                    AttachIcon(pair.Key, item.icon, newItem);
                }
            }
        }

        // Initiate all slot windows with empty outfit and reset default user outfit... 
        else
        {
            // reset user's current outfit to default
            if (assets.gsfPlayerAvatar.outfitNo > 0)
                assets.SetCurrentOutfit(0);

            // The undress request and the local naked dress happen only when something is worn.
            // Outfit clearing below always runs.
            if (assets.currentlyWorn != null && assets.currentlyWorn.GetClothes().Count > 0)
            {
                List<GSFOID> itemIds = new List<GSFOID>();
                foreach (GSFPlayerItem item in assets.currentlyWorn.GetClothes())
                    itemIds.Add(item.oid);

                DressAvatarManager.Instance.UndressAvatar(assets.gsfPlayerAvatar.oid, itemIds, GenericResponseHandler, UndressErrorHandler);
                Outfit naked = new Outfit();
                naked.Init();
                DressAvatarManager.Instance.DressAttire(assets.avatarGameObj, naked.Clothes, false);
            }

            // remove clothes from all outfits
            foreach (var pair in assets.outfits.outfitIdToOutfit)
                OutfitsManager.Instance.RemoveOutfitItems(pair.Key, null, GenericResponseHandler);
        }
    }


    #region Debug Handlers
    private void GenericResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // nothing to do here, really...
        // (usually operations happen continuously, with a request dictionary taking care of all the details)
    }

    private void UndressErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // nothing to do here, really...
        // (usually operations happen continuously, with a request dictionary taking care of all the details)
    }
    #endregion


    #region Slot Window Helpers
    private void AttachIcon(GSFOID slotId, GSFAsset icon, ItemBase newItem)
    {
        foreach (var pair in USSlotWindow.slotWindows)
        {
            if (slotId == pair.Value.SlotId)
            {
                pair.Value.AttachIcon(icon, newItem, false);
            }
        }
    }

    private void DetachIcon(GSFOID slotId)
    {
        foreach (var pair in USSlotWindow.slotWindows)
        {
            if (slotId == pair.Value.SlotId)
            {
                pair.Value.DetachIcon();
            }
        }
    }
    #endregion
    #endregion
}
