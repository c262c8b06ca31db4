/*
 * Equips one piece of clothing on the avatar's current outfit by chaining server calls. The
 * constructor runs Start, which creates an outfit or loads its items if needed and calls Start
 * again from each reply. Once an outfit is loaded, Start wears the item in its first acceptable
 * slot and returns any item displaced from that slot to the inventory grid. UpdateOutfits then
 * picks a replace, remove or add call. Each success ends in UpdateOutfitsPostProcess, which
 * records the item on the outfit and announces the avatar change.
 */
using UnityEngine;
using System.Collections.Generic;

public class QuickDress
{
    private AvatarAssets mAvatarAssets;
    private Clothing mClothing;
    private Outfit mCurrentOutfit;
    /// <summary>
    /// Outfit item ids to drop on the server; the dressing step puts at most the one displaced item
    /// here.
    /// </summary>
    private List<GSFOID> mToBeRemovedList = new List<GSFOID>();
    private List<GSFOID> mDressItemOIDs = new List<GSFOID>();
    /// <summary>
    /// Kept parallel to mDressItemOIDs: the slot at each index belongs to the item at that index.
    /// </summary>
    private List<GSFOID> mDressSlotIds = new List<GSFOID>();
    public QuickDress(AvatarAssets avatarAssets, Clothing clothing)
    {
        mAvatarAssets = avatarAssets;
        mClothing = clothing;
        // Running Start here means constructing a QuickDress sends server calls at once.
        Start();
    }

    public void Start()
    {
        // No outfit number yet creates outfit 1; a known number with no loaded Outfit fetches its
        // items; a loaded Outfit is dressed. A set number unknown to outfits does nothing.
        if (mAvatarAssets.gsfPlayerAvatar.outfitNo < 1)
        { //go ahead and create an outfit with the default number
            CreateOutfit(1);
        }
        else if (mAvatarAssets.outfits.IsExists(mAvatarAssets.gsfPlayerAvatar.outfitNo))
        {
            mCurrentOutfit = mAvatarAssets.outfits.GetOutfit(mAvatarAssets.gsfPlayerAvatar.outfitNo);
            if (mCurrentOutfit == null)
            {
                // OutfitItemsResponse stores the fetched items and calls Start again to retry the
                // dressing step.
                OutfitsManager.Instance.GetOutfitItems(mAvatarAssets.outfits.GetPlayerAvatarOutfitId(mAvatarAssets.gsfPlayerAvatar.outfitNo), ClientManager.Instance.player.oid, OutfitItemsResponse, OutfitItemsErrorHandler);
            }
            else
            {
                mToBeRemovedList.Clear();
                mDressItemOIDs.Clear();
                mDressSlotIds.Clear();
                // Only the first acceptable slot is used; an empty acceptableSlotIds makes this
                // index throw.
                mAvatarAssets.currentlyWorn.SetClothing(mClothing.playerItem.item.acceptableSlotIds[0], mClothing.playerItem);
                mDressItemOIDs.Add(mClothing.playerItem.oid);
                mDressSlotIds.Add(mClothing.playerItem.item.acceptableSlotIds[0]);

                // mCurrentOutfit still holds the old item here, because it is updated only in
                // UpdateOutfitsPostProcess after the server accepts the change.
                GSFPlayerItem oldClothing = mCurrentOutfit.GetClothing(mClothing.playerItem.item.acceptableSlotIds[0]);
                if (oldClothing != null)
                {
                    ItemBase item = InventoryManager.Instance.GetItemById(oldClothing.oid);
                    // If the displaced item is not in local inventory, one is built from the
                    // outfit's record so it can be listed.
                    if (item == null)
                        item = InventoryManager.Instance.BuildGSFItem(oldClothing, false);
                    item.isWorn = false;
                    InventoryManager.Instance.AddToInventoryList(item);
                    USPopulateInventoryGrid.Instance.RepopulateGrid();

                    mToBeRemovedList.Add(oldClothing.oid);
                    // Undress leads to UpdateOutfits, which sees one removal and one addition and
                    // sends a single ReplaceOutfitItems.
                    Undress();
                }
                else
                {
                    UpdateOutfits();
                }
            }
        }
    }

    public void Undress()
    {
        UpdateOutfits();
    }

    private void UndressAvatarHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdateOutfits();
    }

    /// <summary>
    /// Even on an error the flow continues into UpdateOutfits.
    /// </summary>
    private void UndressErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdateOutfits();
    }

    public void UpdateOutfits()
    {
        // Both lists non-empty means a swap done in one call; otherwise removal is tried, and with
        // nothing to remove, addition.
        if (mToBeRemovedList.Count > 0 && mDressItemOIDs.Count > 0)
        {
            ReplaceOutfit();
        }
        else
            RemoveFromOutfit();
    }

    private void ReplaceOutfit()
    {
        // The outfit id comes from gsfPlayerAvatar.playerAvatarOutfitId here, while AddToOutfit
        // looks it up by outfit number.
        OutfitsManager.Instance.ReplaceOutfitItems(mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId, mToBeRemovedList,
            mDressItemOIDs, ReplaceOutfitItemsHandler, null);
    }

    private void RemoveFromOutfit()
    {
        if (mToBeRemovedList.Count > 0)
            OutfitsManager.Instance.RemoveOutfitItems(mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId, mToBeRemovedList,
                RemoveOutfitItemsHandler);
        else
            AddToOutfit();
    }

    private void RemoveOutfitItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdateOutfitsPostProcess();
    }

    private void AddToOutfit()
    {
        // With nothing to add, no call is sent and UpdateOutfitsPostProcess never runs.
        if (mDressItemOIDs.Count > 0)
            OutfitsManager.Instance.AddOutfitItems(mAvatarAssets.outfits.GetPlayerAvatarOutfitId(mAvatarAssets.gsfPlayerAvatar.outfitNo),
            mDressItemOIDs, mDressSlotIds, AddOutfitItemsHandler);
    }

    private void AddOutfitItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdateOutfitsPostProcess();
    }

    private void ReplaceOutfitItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        UpdateOutfitsPostProcess();
    }

    /// <summary>
    /// Reached only from the three success handlers, so mCurrentOutfit changes only after the
    /// server accepts the change.
    /// </summary>
    private void UpdateOutfitsPostProcess()
    {
        mCurrentOutfit.SetClothing(mClothing.playerItem.item.acceptableSlotIds[0], mClothing.playerItem);
        SyncManager.Instance.SyncActionNotify(null, null, null, "UpdateAvatar", "Avatar", null, null, false, false, null, null);
        ItemDeliveryParticleEffects.Instance.NotifyIfNeeded();
    }

    #region response handlers

    /// <summary>
    /// Start, the only caller, always asks for outfit number 1.
    /// </summary>
    private void CreateOutfit(short outfitNo)
    {
        OutfitsManager.Instance.AddOutfit(mAvatarAssets.gsfPlayerAvatar.oid, outfitNo, OnCreateOutfit, OnCreateOutfitError);
    }

    private void OnCreateOutfit(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAddOutfitSvc.GSFResponse body = (GSFAddOutfitSvc.GSFResponse)response.Body;
        mCurrentOutfit = new Outfit();
        // The new, empty Outfit is registered under the number and id the server returned.
        mAvatarAssets.outfits.SetOutfit(body.outfitNo, body.playerAvatarOutfitId, mCurrentOutfit);
        // For example, outfitNo 0 fails the first test, so the new outfit becomes the avatar's
        // current one.
        if (mAvatarAssets.gsfPlayerAvatar.outfitNo < 1 || mAvatarAssets.gsfPlayerAvatar.outfitNo > mAvatarAssets.gsfPlayerAvatar.avatar.maxOutfits || mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId == null)
        {
            //then, this is the first outfit the avatar has, so set it as the avatar's current active outfit
            mAvatarAssets.SetCurrentOutfit(body.outfitNo);
        }
        // If outfitNo is still below 1 here, Start will request outfit 1 again.
        Start();
    }

    protected void OnCreateOutfitError(GSFSession session, GSFErrorMessage response,
        GSFRequestMessage request, params object[] viewContext)
    {
        // The chain stops here: Start is not rerun and nothing is dressed.
        Debugger.LogError("Failed to create outfit for PlayerAvatar " + mAvatarAssets.gsfPlayerAvatar.oid.ToString());
    }

    private void OutfitItemsResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetOutfitItemsSvc.GSFResponse body = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
        // The items are stored under the avatar's current outfit number and id, not under values
        // taken from the reply.
        mAvatarAssets.outfits.SetOutfit(mAvatarAssets.gsfPlayerAvatar.outfitNo, mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId, body.outfitItems);
        Start();
    }

    protected void OutfitItemsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // The chain stops here too: Start is not rerun, so the clothing is never added to the
        // outfit.
        Debugger.LogError("Failed to load outfit error: " + response.ToString());
    }
    #endregion
}
