/*
 * Wraps the outfit service calls behind one shared instance. Each public method builds a request
 * for one GSFService operation and passes it to UserServiceCall, with either the caller's
 * callbacks or this class's own handlers. The class's own handlers cast the reply body to the
 * matching response type and broadcast it through NotificationService under a fixed event name, so
 * listeners get results without holding callbacks. Methods that add, remove or replace outfit
 * items also send an "Equip" notification per item right after issuing the call, whatever the
 * reply turns out to be.
 */
using System.Collections.Generic;


public class OutfitsManager : BaseCommunicationManager
{
    /// <summary>
    /// Set only by the three-argument SetCurrentOutfit, at the moment the request is issued; the
    /// other overloads leave it unchanged.
    /// </summary>
    private GSFOID mCurrentOutfitId;
    /// <summary>
    /// Built by the static initializer, so Instance returns this same object on every access.
    /// </summary>
    private static OutfitsManager mInstance = new OutfitsManager();
    public static OutfitsManager Instance
    {
        get
        {
            return mInstance;
        }
    }

    public GSFOID currentOutfitId
    {
        get
        {
            return mCurrentOutfitId;
        }
    }
#region Service Calls

    /// <summary>
    /// Read live from DressAvatarManager on each access rather than cached here.
    /// </summary>
    private Outfit mCurrentAttire
    {
        get
        {
            return DressAvatarManager.Instance.CurrentAttire;
        }
    }

    /// <summary>
    /// Without callbacks, the reply goes to AddOutfitResponseHandler, which rebroadcasts it as
    /// AddOutfitEvent, and failures go to ErrorHandler.
    /// </summary>
    public void AddOutfit(GSFOID playerAvatarId, short outfitNo)
    {
        UserServiceCall(GSFService.ADD_OUTFIT, new GSFAddOutfitSvc.GSFRequest(playerAvatarId, outfitNo), AddOutfitResponseHandler, ErrorHandler);
    }

    /// <summary>
    /// Caller callbacks replace this class's handlers, so no AddOutfitEvent is broadcast for this
    /// call.
    /// </summary>
    public void AddOutfit(GSFOID playerAvatarId, short outfitNo, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onFail)
    {
        UserServiceCall(GSFService.ADD_OUTFIT, new GSFAddOutfitSvc.GSFRequest(playerAvatarId, outfitNo), onSuccess, onFail);
    }

    /// <summary>
    /// Besides the request, each listed inventory id gets a true notification keyed "Equip"
    /// followed by the id's string form; a null list still goes into the request but sends no
    /// notifications.
    /// </summary>
    public void AddOutfitItems(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds, List<GSFOID> slotIds)
    {
        UserServiceCall(GSFService.ADD_OUTFIT_ITEMS, new GSFAddOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, inventoryIds, slotIds),
                        AddOutfitItemsResponseHandler, ErrorHandler);
        // These notifications come after the call is issued and are not tied to its reply, so
        // listeners see the item as equipped even if the server later rejects it.
        if (inventoryIds != null)
        {
            foreach (GSFOID inventoryId in inventoryIds)
                NotificationService<bool>.Notify("Equip" + inventoryId, true);
        }
    }
    /// <summary>
    /// Success goes to the caller while errors still go to ErrorHandler, and no AddOutfitItemsEvent
    /// is broadcast.
    /// </summary>
    public void AddOutfitItems(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds, List<GSFOID> slotIds, GSFSession.CallResponseHandler onSuccess)
    {
        UserServiceCall(GSFService.ADD_OUTFIT_ITEMS, new GSFAddOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, inventoryIds, slotIds),
                        onSuccess, ErrorHandler);
        if (inventoryIds != null)
        {
            foreach (GSFOID inventoryId in inventoryIds)
                NotificationService<bool>.Notify("Equip" + inventoryId, true);
        }
    }
    /// <summary>
    /// Both outcomes go to the caller; the Equip notifications are sent exactly as in the other
    /// overloads.
    /// </summary>
    public void AddOutfitItems(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds, List<GSFOID> slotIds, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onError)
    {
        UserServiceCall(GSFService.ADD_OUTFIT_ITEMS, new GSFAddOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, inventoryIds, slotIds),
                        onSuccess, onError);
        if (inventoryIds != null)
        {
            foreach (GSFOID inventoryId in inventoryIds)
                NotificationService<bool>.Notify("Equip" + inventoryId, true);
        }
    }

    /// <summary>
    /// Old ids are announced as unequipped before new ids as equipped, so an id present in both
    /// lists ends on true for listeners; onError defaults to null and is passed on unchanged.
    /// </summary>
    public void ReplaceOutfitItems(GSFOID playerAvatarOutfitId, List<GSFOID> oldInventoryIds, List<GSFOID> newInventoryIds, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onError = null)
    {
        UserServiceCall(GSFService.REPLACE_OUTFIT_ITEMS, new GSFReplaceOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, oldInventoryIds, newInventoryIds),
                        onSuccess, onError);
        if (oldInventoryIds != null)
        {
            foreach (GSFOID oldInventoryId in oldInventoryIds)
                NotificationService<bool>.Notify("Equip" + oldInventoryId, false);
        }
        if (newInventoryIds != null)
        {
            foreach (GSFOID newInventoryId in newInventoryIds)
                NotificationService<bool>.Notify("Equip" + newInventoryId, true);
        }

    }

    /// <summary>
    /// The reply is rebroadcast as OutfitsEvent carrying only the list of outfits.
    /// </summary>
    public void GetOutfits(GSFOID playerAvatarId, GSFOID playerId, bool isDirty)
    {
        UserServiceCall(GSFService.GET_OUTFITS, new GSFGetOutfitsSvc.GSFRequest(playerAvatarId, playerId), GetOutfitsResponseHandler, ErrorHandler);
    }
    public void GetOutfits(GSFOID playerAvatarId, GSFOID playerId, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onFail)
    {
        UserServiceCall(GSFService.GET_OUTFITS, new GSFGetOutfitsSvc.GSFRequest(playerAvatarId, playerId), onSuccess, onFail);
    }
    /// <summary>
    /// The reply is rebroadcast as OutfitItemsEvent carrying only the outfit's items.
    /// </summary>
    public void GetOutfitItems(GSFOID playerAvatarOutfitId, GSFOID playerId)
    {
        UserServiceCall(GSFService.GET_OUTFIT_ITEMS, new GSFGetOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, playerId), GetOutfitItemsResponseHandler, ErrorHandler);
    }
    public void GetOutfitItems(GSFOID playerAvatarOutfitId, GSFOID playerId, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onFail)
    {
        UserServiceCall(GSFService.GET_OUTFIT_ITEMS, new GSFGetOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, playerId), onSuccess, onFail);
    }
    /// <summary>
    /// The only overload that stores playerAvatarOutfitId in mCurrentOutfitId; it does so right
    /// after issuing the request, and nothing in this class reverts it if the call fails.
    /// </summary>
    public void SetCurrentOutfit(GSFOID playerAvatarId, GSFOID playerAvatarOutfitId, short outfitNum)
    {
        UserServiceCall(GSFService.SET_CURRENT_OUTFIT,
                        new GSFSetCurrentOutfitSvc.GSFRequest(playerAvatarId, playerAvatarOutfitId, outfitNum),
                        SetCurrentOutfitHandler, ErrorHandler);
        mCurrentOutfitId = playerAvatarOutfitId;
    }
    /// <summary>
    /// Unlike the three-argument form, this leaves mCurrentOutfitId unchanged and broadcasts no
    /// SetCurrentOutfitItemsEvent.
    /// </summary>
    public void SetCurrentOutfit(GSFOID playerAvatarId, GSFOID playerAvatarOutfitId, short outfitNum, GSFSession.CallResponseHandler onSuccess)
    {
        UserServiceCall(GSFService.SET_CURRENT_OUTFIT,
                        new GSFSetCurrentOutfitSvc.GSFRequest(playerAvatarId, playerAvatarOutfitId, outfitNum),
                        onSuccess, ErrorHandler);
    }
    public void SetCurrentOutfit(GSFOID playerAvatarId, GSFOID playerAvatarOutfitId, short outfitNum, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onFail)
    {
        UserServiceCall(GSFService.SET_CURRENT_OUTFIT,
                        new GSFSetCurrentOutfitSvc.GSFRequest(playerAvatarId, playerAvatarOutfitId, outfitNum),
                        onSuccess, onFail);
    }

    /// <summary>
    /// The avatar id comes from avAssets.gsfPlayerAvatar.oid, so avAssets and its player avatar
    /// must be non-null.
    /// </summary>
    public void SetCurrentOutfit(AvatarAssets avAssets, GSFOID outfitId, short outfitNo, GSFSession.CallResponseHandler onSuccess)
    {
        UserServiceCall(GSFService.SET_CURRENT_OUTFIT, 
            new GSFSetCurrentOutfitSvc.GSFRequest(avAssets.gsfPlayerAvatar.oid, outfitId, outfitNo),
            onSuccess, ErrorHandler);
    }

    /// <summary>
    /// Each listed id gets a false "Equip" notification, the mirror of AddOutfitItems; the reply is
    /// rebroadcast as RemoveOutfitItemsEvent.
    /// </summary>
    public void RemoveOutfitItems(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds)
    {
        UserServiceCall(GSFService.REMOVE_OUTFIT_ITEMS, new GSFRemoveOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, inventoryIds),
                        RemoveOutfitItemsResponseHandler, ErrorHandler);
        if (inventoryIds != null)
        {
            foreach (GSFOID inventoryId in inventoryIds)
                NotificationService<bool>.Notify("Equip" + inventoryId, false);
        }
    }
    public void RemoveOutfitItems(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds, GSFSession.CallResponseHandler onSuccess)
    {
        UserServiceCall(GSFService.REMOVE_OUTFIT_ITEMS, new GSFRemoveOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, inventoryIds),
                        onSuccess, ErrorHandler);
        if (inventoryIds != null)
        {
            foreach (GSFOID inventoryId in inventoryIds)
                NotificationService<bool>.Notify("Equip" + inventoryId, false);
        }
    }
    public void RemoveOutfitItems(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onFail)
    {
        UserServiceCall(GSFService.REMOVE_OUTFIT_ITEMS, new GSFRemoveOutfitItemsSvc.GSFRequest(playerAvatarOutfitId, inventoryIds),
                        onSuccess, onFail);
        if (inventoryIds != null)
        {
            foreach (GSFOID inventoryId in inventoryIds)
                NotificationService<bool>.Notify("Equip" + inventoryId, false);
        }
    }

    /// <summary>
    /// Sends no Equip notifications, so listeners are not told about the items of the removed
    /// outfit.
    /// </summary>
    public void RemoveOutfit(GSFOID playerAvatarOutfitId, GSFSession.CallResponseHandler onSuccess, GSFSession.CallErrorHandler onFail)
    {
        UserServiceCall(GSFService.REMOVE_OUTFIT, new GSFRemoveOutfitSvc.GSFRequest(playerAvatarOutfitId), onSuccess, onFail);
    }

#endregion

#region Response Handling

    /// <summary>
    /// Each handler assumes the body matches its service's response type; the cast throws if it
    /// does not.
    /// </summary>
    private void GetOutfitsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFGetOutfitsSvc.GSFResponse body = (GSFGetOutfitsSvc.GSFResponse)response.Body;
        NotificationService<List<GSFPlayerAvatarOutfit>>.Notify("OutfitsEvent", body.playerAvatarOutfits);
    }

    private void GetOutfitItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
        params object[] viewContext)
    {
        GSFGetOutfitItemsSvc.GSFResponse body = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
        NotificationService<List<GSFPlayerItem>>.Notify("OutfitItemsEvent", body.outfitItems);
    }

    private void AddOutfitResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
        params object[] viewContext)
    {
        GSFAddOutfitSvc.GSFResponse body = (GSFAddOutfitSvc.GSFResponse)response.Body;
        // Unlike the two list handlers, the whole body is broadcast, on a channel typed by the
        // response class.
        NotificationService<GSFAddOutfitSvc.GSFResponse>.Notify("AddOutfitEvent", body);

    }

    private void AddOutfitItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
        params object[] viewContext)
    {
        GSFAddOutfitItemsSvc.GSFResponse body = (GSFAddOutfitItemsSvc.GSFResponse)response.Body;
        NotificationService<GSFAddOutfitItemsSvc.GSFResponse>.Notify("AddOutfitItemsEvent", body);
    }

    private void RemoveOutfitItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
        params object[] viewContext)
    {
        GSFRemoveOutfitItemsSvc.GSFResponse body = (GSFRemoveOutfitItemsSvc.GSFResponse)response.Body;
        NotificationService<GSFRemoveOutfitItemsSvc.GSFResponse>.Notify("RemoveOutfitItemsEvent", body);

    }

    /// <summary>
    /// Listeners must subscribe under the exact name SetCurrentOutfitItemsEvent to receive this
    /// reply.
    /// </summary>
    private void SetCurrentOutfitHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
        params object[] viewContext)
    {
        GSFSetCurrentOutfitSvc.GSFResponse body = (GSFSetCurrentOutfitSvc.GSFResponse)response.Body;
        NotificationService<GSFSetCurrentOutfitSvc.GSFResponse>.Notify("SetCurrentOutfitItemsEvent", body);
    }

#endregion
}
