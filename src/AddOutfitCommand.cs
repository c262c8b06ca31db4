using System.Collections.Generic;

/****************************************************************
 * AddOutfitCommand
 * Purpose: This command adds a new outfit to an avatar
 ***************************************************************/
public class AddOutfitCommand : QueueableObject
{
    private GSFOID mPlayerAvatarId; //owner of outfit
    private short mOutfitNo; //new outfit number
    private AvatarAssets mAvatarAssets; //character
    private List<GSFOID> mInventoryIds; //will have items we want to add if this chains to an AddOutfitItemsCommand
    private Outfit mOnCompleteOutfit; //will have items we want to add if this chains to an AddOutfitItemsCommand
    private List<GSFOID> mSlotIds; //if it chains to an AddOutfitItemsCommand, this is the position that we there are for those items
    
    public AddOutfitCommand(GSFOID playerAvatarId, short outfitNo, AvatarAssets avatarAssets)
    {
        mPlayerAvatarId = playerAvatarId;
        mOutfitNo = outfitNo;
        mAvatarAssets = avatarAssets;
    }

    /// <summary>
    /// Giving non-null inventoryIds makes the command add those items after creation and then copy
    /// outfit into the cached entry.
    /// </summary>
    public void ChainAddOutfitItemsCommand(List<GSFOID> inventoryIds, List<GSFOID> slotIds, Outfit outfit)
    {
        mInventoryIds = inventoryIds;
        mOnCompleteOutfit = outfit;
        mSlotIds = slotIds;
    }

    public override void Begin()
    {
        // The listener must be in place before the request so the response event is not missed.
        NotificationService<GSFAddOutfitSvc.GSFResponse>.AddListener("AddOutfitEvent", new CallbackDelegate<GSFAddOutfitSvc.GSFResponse>(AddOutfitResponse));
        OutfitsManager.Instance.AddOutfit(mPlayerAvatarId,mOutfitNo);
    }

    // Process an outfit create message
    // response => GSFAddOutfit.Response
    // request => GSFAddOutfit.Request
    private void AddOutfitResponse(GSFAddOutfitSvc.GSFResponse response)
    {
        // Removing with a new delegate works because delegates to the same method on the same
        // object compare equal.
        NotificationService<GSFAddOutfitSvc.GSFResponse>.RemoveListener("AddOutfitEvent", new CallbackDelegate<GSFAddOutfitSvc.GSFResponse>(AddOutfitResponse));

        // A null outfit makes SetOutfit store a fresh empty outfit with all slots.
        mAvatarAssets.outfits.SetOutfit(mOutfitNo, response.playerAvatarOutfitId, (Outfit)null);

        // The new outfit becomes current only when the avatar's number is outside 1..maxOutfits.
        if (mAvatarAssets.gsfPlayerAvatar.outfitNo < 1 || mAvatarAssets.gsfPlayerAvatar.outfitNo > mAvatarAssets.gsfPlayerAvatar.avatar.maxOutfits)
        {
            OutfitsManager.Instance.SetCurrentOutfit(mAvatarAssets.gsfPlayerAvatar.oid, response.playerAvatarOutfitId, response.outfitNo);
            mAvatarAssets.gsfPlayerAvatar.outfitNo = response.outfitNo;
        }

        //if we want to chain a call to add items, do that
        if (mInventoryIds != null)
        {
            NotificationService<GSFAddOutfitItemsSvc.GSFResponse>.AddListener("AddOutfitItemsEvent", new CallbackDelegate<GSFAddOutfitItemsSvc.GSFResponse>(AddOutfitItemsResponse));
            OutfitsManager.Instance.AddOutfitItems(response.playerAvatarOutfitId, mInventoryIds, mSlotIds);
        }
        else //nothing else here then we are done with this command completely
        {
            End();
        }
    }

    private void AddOutfitItemsResponse(GSFAddOutfitItemsSvc.GSFResponse response)
    {
        NotificationService<GSFAddOutfitItemsSvc.GSFResponse>.RemoveListener("AddOutfitItemsEvent", new CallbackDelegate<GSFAddOutfitItemsSvc.GSFResponse>(AddOutfitItemsResponse));
        // The cached outfit is overwritten with the chained outfit rather than rebuilt from the
        // server reply.
        mAvatarAssets.outfits.GetOutfit(mOutfitNo).Clone(mOnCompleteOutfit);
        End();
    }
}
