using System.Collections.Generic;

/****************************************************************
 * RemoveOutfitItemsCommand
 * Purpose: This command removes a set of items from an outfit
 ***************************************************************/
public class RemoveOutfitItemsCommand : QueueableObject
{
    private GSFOID mPlayerAvatarOutfitId; //outfit that the items are being removed from
    private List<GSFOID> mInventoryIds; //items being removed from the outfit
    private List<GSFOID> mAddOutfitInventoryIds; //if this command chains to an add Outfit items the new items to add to the outfit
    private List<GSFOID> mSlotIds; //if this command chains to an add Outfit items the new items to add to the outfits position

    public RemoveOutfitItemsCommand(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds)
    {
        mPlayerAvatarOutfitId = playerAvatarOutfitId;
        mInventoryIds = inventoryIds;
    }

    /// <summary>
    /// Non-null inventoryIds make the add run after the remove; slotIds must match them one for
    /// one.
    /// </summary>
    public void ChainAddOutfitItemsCommand(List<GSFOID> inventoryIds, List<GSFOID> slotIds)
    {
        mAddOutfitInventoryIds = inventoryIds;
        mSlotIds = slotIds;
    }

    public override void Begin()
    {
        // Register before sending so the reply event is caught.
        NotificationService<GSFRemoveOutfitItemsSvc.GSFResponse>.AddListener("RemoveOutfitItemsEvent", new CallbackDelegate<GSFRemoveOutfitItemsSvc.GSFResponse>(RemoveOutfitItemsResponse));
        OutfitsManager.Instance.RemoveOutfitItems(mPlayerAvatarOutfitId, mInventoryIds);
    }

    private void RemoveOutfitItemsResponse(GSFRemoveOutfitItemsSvc.GSFResponse response)
    {
        NotificationService<GSFRemoveOutfitItemsSvc.GSFResponse>.RemoveListener("RemoveOutfitItemsEvent", new CallbackDelegate<GSFRemoveOutfitItemsSvc.GSFResponse>(RemoveOutfitItemsResponse));

        //if this command is chained to add, call it
        if (mAddOutfitInventoryIds != null)
        {
            NotificationService<GSFAddOutfitItemsSvc.GSFResponse>.AddListener("AddOutfitItemsEvent", new CallbackDelegate<GSFAddOutfitItemsSvc.GSFResponse>(AddOutfitItemsResponse));
            OutfitsManager.Instance.AddOutfitItems(mPlayerAvatarOutfitId, mAddOutfitInventoryIds, mSlotIds);
        }
        else //not chained done with the command
        {
            End();
        }
    }

    private void AddOutfitItemsResponse(GSFAddOutfitItemsSvc.GSFResponse response)
    {
        NotificationService<GSFAddOutfitItemsSvc.GSFResponse>.RemoveListener("AddOutfitItemsEvent", new CallbackDelegate<GSFAddOutfitItemsSvc.GSFResponse>(AddOutfitItemsResponse));

        End();
    }
}
