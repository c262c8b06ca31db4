/*
 * Fetches the items of one avatar outfit and stores them in a PresetOutfits slot. Begin subscribes
 * to OutfitItemsEvent and asks OutfitsManager for the items. The response stores them under the
 * given outfit number, announces LoadOutfitItemsEvent and ends the command.
 */
using System.Collections.Generic;

/// <summary>
/// Load all item data for an outfit
/// </summary>
public class LoadOutfitItemsCommand : QueueableObject
{
    private GSFOID mPlayerAvatarOutfitId;
    private GSFOID mPlayerId;
    private short mOutfitNo;
    private PresetOutfits mPresetOutfits;

    public LoadOutfitItemsCommand(short outfitNo, GSFOID playerAvatarOutfitId, GSFOID playerId, PresetOutfits presetOutfits)
    {
        mPlayerAvatarOutfitId = playerAvatarOutfitId;
        mPlayerId = playerId;
        mOutfitNo = outfitNo;
        mPresetOutfits = presetOutfits;
    }

    public override void Begin()
    {
        // The listener is added before the request, so a response raised during GetOutfitItems is
        // still caught.
        NotificationService<List<GSFPlayerItem>>.AddListener("OutfitItemsEvent", OutfitItemsResponse);
        OutfitsManager.Instance.GetOutfitItems(mPlayerAvatarOutfitId, mPlayerId);
    }

    private void OutfitItemsResponse(List<GSFPlayerItem> items)
    {
        // The listener is removed first, so a later OutfitItemsEvent cannot store items again or
        // call End twice.
        NotificationService<List<GSFPlayerItem>>.RemoveListener("OutfitItemsEvent", OutfitItemsResponse);

        // The items are stored under slot mOutfitNo together with the outfit id they came from.
        mPresetOutfits.SetOutfit(mOutfitNo, mPlayerAvatarOutfitId, items);
        NotificationService<bool>.Notify("LoadOutfitItemsEvent", false);

        End();
    }
}
