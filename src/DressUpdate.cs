/*
 * Brings the avatar's current stored outfit in line with what the avatar is actually wearing,
 * using a chain of asynchronous server calls that starts as soon as the object is constructed.
 * Start first makes sure a stored outfit exists, by creating one or loading its items, and each of
 * those paths re-enters Start. It then compares the outfit slot by slot against the worn clothes.
 * Removals run first (undress the avatar, then remove the items from the outfit), followed by
 * additions (dress the avatar, then add the items to the outfit). Every success and error path
 * ends in EndOfPipeLine, which overwrites the local outfit with the worn clothes and calls the
 * callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class DressUpdate
{
    public delegate void OnComplete();

    /// <summary>
    /// Inventory ids of stored items that are no longer worn; the same list goes to both the
    /// undress call and the outfit removal call.
    /// </summary>
    protected List<GSFOID> mToRemove = new List<GSFOID>();
    /// <summary>
    /// Parallel to mSlotToAddTo: the item at index i goes into the slot at index i, so both lists
    /// are always appended together.
    /// </summary>
    protected List<GSFOID> mClothItemToAdd = new List<GSFOID>();
    protected List<GSFOID> mSlotToAddTo = new List<GSFOID>();
    protected AvatarAssets mAvatarAssets;
    /// <summary>
    /// The stored outfit being synced; it stays null until Start or OnCreateOutfit sets it, and
    /// while it is null EndOfPipeLine skips the overwrite.
    /// </summary>
    protected Outfit mCurrentOutfit;
    private OnComplete mOnComplete;

    public DressUpdate(AvatarAssets avatarAssets, OnComplete callback)
    {
        mAvatarAssets = avatarAssets;
        mOnComplete = callback;

        // When the stored outfit already matches the worn clothes, Start calls EndOfPipeLine
        // synchronously, so the callback can run before this constructor returns.
        Start();
    }

    public void Start()
    {
        // An outfit number below 1 means the avatar has no current outfit, so outfit number 1 is
        // created.
        if (mAvatarAssets.gsfPlayerAvatar.outfitNo < 1)
        {
            CreateOutfit(1);
        }
        else if (mAvatarAssets.outfits.IsExists(mAvatarAssets.gsfPlayerAvatar.outfitNo))
        {
            // IsExists can be true while GetOutfit returns null, when the number was registered
            // without contents; the items are then fetched and OutfitItemsResponse runs Start
            // again.
            mCurrentOutfit = mAvatarAssets.outfits.GetOutfit(mAvatarAssets.gsfPlayerAvatar.outfitNo);
            if (mCurrentOutfit == null)
            {
                OutfitsManager.Instance.GetOutfitItems(mAvatarAssets.outfits.GetPlayerAvatarOutfitId(mAvatarAssets.gsfPlayerAvatar.outfitNo),
                                                        ClientManager.Instance.player.oid,
                                                        new GSFSession.CallResponseHandler(OutfitItemsResponse),
                                                        new GSFSession.CallErrorHandler(OutfitItemsErrorHandler));
            }
            else
            {
                // Only slots keyed in the stored outfit are compared, and worn items in other
                // slots are ignored. For example, stored A=shirt1 with worn A=shirt2 gives remove
                // shirt1 and add shirt2 to A; stored B empty with worn B=hat adds the hat to B;
                // stored C=shoes with worn C empty removes the shoes.
                foreach (KeyValuePair<GSFOID, GSFPlayerItem> oPair in mCurrentOutfit.Clothes)
                {
                    GSFPlayerItem newClothing = mAvatarAssets.currentlyWorn.GetClothing(oPair.Key);
                    GSFPlayerItem oldClothing = oPair.Value;

                    if (oldClothing == null)
                    {
                        if (newClothing != null)
                        {
                            mClothItemToAdd.Add(newClothing.oid);
                            mSlotToAddTo.Add(oPair.Key);
                        }
                    }
                    else
                    {
                        if (newClothing == null)
                        {
                            mToRemove.Add(oldClothing.oid);
                        }
                        else if (oldClothing.oid != newClothing.oid)
                        {
                            mToRemove.Add(oldClothing.oid);
                            mClothItemToAdd.Add(newClothing.oid);
                            mSlotToAddTo.Add(oPair.Key);
                        }
                    }
                }

                //if we have removes then do those first, otherwise do adds
                if (mToRemove.Count > 0)
                {
                    UndressFromAvatarSvc();
                }
                else if (mClothItemToAdd.Count > 0)
                {
                    DressOnAvatarSvc();
                }
                else
                {
                    // Nothing differs, so the pipeline ends at once without any server call.
                    EndOfPipeLine(null, null, null);
                }
            }
        }
        else
        {
            // The current number has no local entry, so an outfit is created under that same
            // number.
            CreateOutfit(mAvatarAssets.gsfPlayerAvatar.outfitNo);
        }
    }

    private void ReplaceOutfit()
    {
        OutfitsManager.Instance.ReplaceOutfitItems(mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId,
                                                    mToRemove,
                                                    mClothItemToAdd,
                                                    new GSFSession.CallResponseHandler(EndOfPipeLine));
    }

    private void UndressFromAvatarSvc()
    {
        DressAvatarManager.Instance.UndressAvatar(mAvatarAssets.gsfPlayerAvatar.oid,
                                                    mToRemove,
                                                    new GSFSession.CallResponseHandler(RemoveFromOutfit),
                                                    new GSFSession.CallErrorHandler(UndressErrorHandler));
    }

    /// <summary>
    /// Runs only after the avatar has been undressed, and uses the same removal list for the outfit
    /// record.
    /// </summary>
    private void RemoveFromOutfit(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        OutfitsManager.Instance.RemoveOutfitItems(mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId,
                                                    mToRemove,
                                                    new GSFSession.CallResponseHandler(RemoveOutfitItemsHandler),
                                                    new GSFSession.CallErrorHandler(UndressErrorHandler));                                        
    }

    private void UndressErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debug.LogError("UndressFromAvatar failed");
        // A failure in either removal step ends the pipeline without attempting any additions.
        EndOfPipeLine(null, null, null);
    }

    private void DressOnAvatarSvc()
    {
        //dress avatar in the new outfit
        DressAvatarManager.Instance.DressAvatarItems(mClothItemToAdd,
                                                    mAvatarAssets.gsfPlayerAvatar.oid,
                                                    mSlotToAddTo,
                                                    new GSFSession.CallResponseHandler(AddToOutfit),
                                                    new GSFSession.CallErrorHandler(DressUpdateErrorHandler));                                          
    }

    /// <summary>
    /// Runs only after the avatar is dressed; on success the server reply goes straight to
    /// EndOfPipeLine.
    /// </summary>
    private void AddToOutfit(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        OutfitsManager.Instance.AddOutfitItems(mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId,
                                                mClothItemToAdd,
                                                mSlotToAddTo,
                                                new GSFSession.CallResponseHandler(EndOfPipeLine),
                                                new GSFSession.CallErrorHandler(DressUpdateErrorHandler));
    }

    private void DressUpdateErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));
        EndOfPipeLine(session, null, request);
    }

    /// <summary>
    /// The parameters are never read; the signature matches CallResponseHandler so this method can
    /// be passed directly as a server response handler. The overwrite happens on success and
    /// failure alike.
    /// </summary>
    private void EndOfPipeLine(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if (mCurrentOutfit != null)
        {
            //we don't know who has more to add/remove so just doing and overwrite of the whole outfit here
            mCurrentOutfit.Clone(mAvatarAssets.currentlyWorn);
        }

        if (mOnComplete != null)
        {
            mOnComplete();
        }
    }

    /// <summary>
    /// With removals done, the additions still run if there are any.
    /// </summary>
    private void RemoveOutfitItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if (mClothItemToAdd.Count > 0)
        {
            DressOnAvatarSvc();
        }
        else
        {
            EndOfPipeLine(null, null, null);
        }
    }

    // Try to create an outfit.
    private void CreateOutfit(short outfitNo)
    {
        OutfitsManager.Instance.AddOutfit(mAvatarAssets.gsfPlayerAvatar.oid, outfitNo, new GSFSession.CallResponseHandler(OnCreateOutfit), new GSFSession.CallErrorHandler(OnCreateOutfitError));
    }

    // Process an outfit create message
    // response => GSFAddOutfit.Response
    // request => GSFAddOutfit.Request
    private void OnCreateOutfit(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFAddOutfitSvc.GSFResponse addOutfitResponse = (GSFAddOutfitSvc.GSFResponse)response.Body;
        // The new outfit starts with every slot empty, so the next Start marks each worn item as
        // an addition and nothing as a removal.
        mCurrentOutfit = new Outfit();
        mCurrentOutfit.Init();

        mAvatarAssets.outfits.SetOutfit(addOutfitResponse.outfitNo, addOutfitResponse.playerAvatarOutfitId, mCurrentOutfit);
        // The created outfit becomes current only if the avatar had no valid one: a number outside
        // 1..maxOutfits, or no outfit id.
        if (mAvatarAssets.gsfPlayerAvatar.outfitNo < 1 || mAvatarAssets.gsfPlayerAvatar.outfitNo > mAvatarAssets.gsfPlayerAvatar.avatar.maxOutfits || mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId == null)
        {
            mAvatarAssets.SetCurrentOutfit(addOutfitResponse.outfitNo);
        }
        Start();
    }

    protected void OnCreateOutfitError(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("Failed to create outfit for PlayerAvatar " + mAvatarAssets.gsfPlayerAvatar.oid);
        Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));
        EndOfPipeLine(null, null, null);
    }

    private void OutfitItemsResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetOutfitItemsSvc.GSFResponse outfitResponse = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
        // Storing the fetched items makes GetOutfit return a non-null outfit, so the re-entered
        // Start goes on to the comparison instead of fetching again.
        mAvatarAssets.outfits.SetOutfit(mAvatarAssets.gsfPlayerAvatar.outfitNo, 
                                        mAvatarAssets.gsfPlayerAvatar.playerAvatarOutfitId, 
                                        outfitResponse.outfitItems);

        Start();
    }

    /// <summary>
    /// Logs and ends the pipeline, so the completion callback still fires on this path.
    /// </summary>
    protected void OutfitItemsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("Failed to load outfit error: " + response.ToString());
        EndOfPipeLine(null, null, null);
    }
}
