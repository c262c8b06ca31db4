/**************************************************************************
 * SetCurrentOutfitCommand
 * This command sets the current outfit for a particular avatar
 **************************************************************************/

public class SetCurrentOutfitCommand : QueueableObject
{
    private AvatarAssets mAvatarAssets; //owner of the outfit info
    private GSFOID mOutfitId; //new outfit id to set to as current
    public SetCurrentOutfitCommand(AvatarAssets avatarAssets, GSFOID outfitId)
    {
        mAvatarAssets = avatarAssets;
        mOutfitId = outfitId;
    }

    public override void Begin()
    {
        NotificationService<bool>.AddListener("SetCurrentOutfitEvent", new CallbackDelegate<bool>(SetCurrentOutfitResponse));
        // The outfit number comes from the local cache, so the id must already be stored there or
        // 0 is sent.
        OutfitsManager.Instance.SetCurrentOutfit(mAvatarAssets.gsfPlayerAvatar.oid, mOutfitId, mAvatarAssets.outfits.GetOutfitNo(mOutfitId));
    }

    private void SetCurrentOutfitResponse(bool dummyParam)
    {
        // Local state changes only after the server confirms; the bool payload is not used.
        mAvatarAssets.gsfPlayerAvatar.outfitNo = mAvatarAssets.outfits.GetOutfitNo(mOutfitId);
        mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId = mOutfitId;

        NotificationService<bool>.RemoveListener("SetCurrentOutfitEvent", new CallbackDelegate<bool>(SetCurrentOutfitResponse));
        End();
    }
}
