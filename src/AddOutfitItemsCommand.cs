/****************************************************************
 * AddOutfitItemsCommand
 * Purpose: This command adds  a set of items to an outfit
 ***************************************************************/
using System.Collections.Generic;

/// <summary>
/// Adds items to an existing outfit; entry i of mSlotIds is the slot for item i of mInventoryIds.
/// </summary>
public class AddOutfitItemsCommand : QueueableObject
{
    private GSFOID mPlayerAvatarOutfitId; //outfit the items are add to
    private List<GSFOID> mInventoryIds; //items to add to outfit
    private List<GSFOID> mSlotIds; //slots to add the items to on outfit

    public AddOutfitItemsCommand(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds, List<GSFOID> slotIds)
    {
        mPlayerAvatarOutfitId = playerAvatarOutfitId;
        mInventoryIds = inventoryIds;
        mSlotIds = slotIds;
    }

    public override void Begin()
    {
        // Listen first so the response cannot arrive unheard.
        NotificationService<GSFAddOutfitItemsSvc.GSFResponse>.AddListener("AddOutfitItemsEvent", new CallbackDelegate<GSFAddOutfitItemsSvc.GSFResponse>(AddOutfitItemsResponse));
        OutfitsManager.Instance.AddOutfitItems(mPlayerAvatarOutfitId, mInventoryIds, mSlotIds);
    }

    private void AddOutfitItemsResponse(GSFAddOutfitItemsSvc.GSFResponse response)
    {
        NotificationService<GSFAddOutfitItemsSvc.GSFResponse>.RemoveListener("AddOutfitItemsEvent", new CallbackDelegate<GSFAddOutfitItemsSvc.GSFResponse>(AddOutfitItemsResponse));
        End();
    }
}
