using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Outfit button script. A click runs an asynchronous chain (create outfit, remove items, add
/// items, set current outfit), where each server callback starts the next step and every path ends
/// in CompleteOutfitChange or SetCurrOutfitHandler.
/// </summary>
public class USOutfitChange : UIScript
{
    #region Fields - Private

    /// <summary>Delegate that defines the next step to take in the SetCurrOutfit() command.</summary>
    private delegate void NextStep();

    #region USDress vars
    /// <summary>Outfit number expected in the loaded csv file.</summary>
    private int mOutfitNo;

    /// <summary>Defines the highlighted widget of the outfit button.</summary>
    private string mSelectedIcon;
    #endregion

    /// <summary>Holds the next step to take in the SetCurrOutfit() process.</summary>
    private NextStep mNextStep;

    /// <summary>Holds the avatar assets of the avatar.</summary>
    private AvatarAssets mCurrAvAsset;

    /// <summary>Holds the previously worn outfit</summary>
    private Outfit mPrevOutfit;


    #endregion Fields - Private

    #region Fields - Public
    /// <summary>
    /// Keyed by the OutfitNo read in OnSerializeFrom. A later button with the same number replaces
    /// the earlier one, so each outfit number has exactly one button.
    /// </summary>
    public static Dictionary<int, USOutfitChange> OutfitBtns = new Dictionary<int, USOutfitChange>();

    /// <summary>
    /// Index of the button associated with the currently selected outfit into the OutfitBtns array.
    /// </summary>
    public static int OutfitSelected;

    #endregion Fields - Public

    #region Properties - Public

    /// <summary>Gets the outfit number associated with this button.</summary>
    public int outfitNo { get { return mOutfitNo; } }

    /// <summary>Gets the highlighted widget of the outfit button.</summary>
    public UISubPicture selectImg { get { return owner.parent.FindWidget(mSelectedIcon) as UISubPicture; } }

    #endregion Properties - Public

    #region Methods - Public

    /// <summary>
    /// First saves what is currently worn into the avatar's active outfit, then switches to this
    /// button's outfit (mOutfitNo). Any missing reference stops the click before a request is sent.
    /// </summary>
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        // check if references are valid
        mCurrAvAsset = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;
        if (mCurrAvAsset == null)
        {
            Debugger.LogError("Attention: Failed to get the current AvatarAsset struct. Cannot continue.");
            return;
        }

        // check if its outfit collection if declared
        if (mCurrAvAsset.outfits == null)
        {
            Debugger.LogError("Attention: Avatar's collection of outfits is null. Cannot continue.");
            return;
        }

        // check if the current avatar object is valid
        if (mCurrAvAsset.gsfPlayerAvatar == null)
        {
            Debugger.LogError("Attention: Avatar's GSFPlayerAvatar is null. Cannot continue.");
            return;
        }

        // get the previously worn outfit (whether this action is trying to switch to a different oufit or toggle on and off of the same outfit)
        mPrevOutfit = mCurrAvAsset.outfits.GetOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo);

        // The active outfit has no record yet, so it is created on the server before anything is
        // written into it.
        if (mPrevOutfit == null)
        {
            // this is the first time the user has tried to wear this outfit
            if (!mCurrAvAsset.currentlyWorn.IsEmpty())
            {
                // if this outfit is not empty, then the player must switch from another outfit, so create one
                CreateOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo, AddToOutfit);
            }
            else
            {
                // if this outfit doesn't exist and the new outfit is empty, create it and then continue to set the current outfit
                CreateOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo, SetCurrOutfit);
            }
        }
        else if (mCurrAvAsset.currentlyWorn.IsEqual(mPrevOutfit))
        {
            // this is another attempt to equip the same outfit
            if (mPrevOutfit.IsEmpty())
            {
                // if the outfit is empty, continue to remove the current outfit
                SetCurrOutfit();
            }
            else
            {
                // Re-selecting an unchanged, non-empty outfit sends Equip false for each of its
                // items first. SetCurrOutfitHandler sends Equip true again once the switch
                // succeeds.
                foreach (KeyValuePair<GSFOID, GSFPlayerItem> pair in mPrevOutfit.Clothes)
                {
                    if (pair.Value != null)
                    {
                        NotificationService<bool>.Notify("Equip" + pair.Value.oid, false);
                    }
                }
                SetCurrOutfit();
            }
        }
        else
        {
            // this outfit is different than the current outfit (or the existing outfit doesn't match the saved outfit), so update it
            RemoveFromOutfit();
        }
    }


    #endregion Methods - Public

    #region Methods - Private

    /// <summary>
    /// nextStep is kept before the range check, so a later successful create still runs it. Numbers
    /// outside 1..maxOutfits skip the request and only refresh the UI.
    /// </summary>
    private void CreateOutfit(short outfitNumber, NextStep nextStep)
    {
        mNextStep = nextStep;
        if (outfitNumber < 1 || outfitNumber > mCurrAvAsset.gsfPlayerAvatar.avatar.maxOutfits)
        {
            // gracefully fail
            Debugger.LogError("Outfit " + outfitNumber + " is invalid.");
            CompleteOutfitChange();
            return;
        }

        // this is the first time creating this outfit, so add it in the database
        OutfitsManager.Instance.AddOutfit(mCurrAvAsset.gsfPlayerAvatar.oid, outfitNumber, OnCreateOutfit, OnCreateOutfitError);
    }


    /// <summary>
    /// Registers the new outfit id under its number, with the new outfit empty, before resuming,
    /// because the suspended step looks the outfit up by that number.
    /// </summary>
    private void OnCreateOutfit(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // we successfully create the outfit
        var body = (GSFAddOutfitSvc.GSFResponse)response.Body;
        mCurrAvAsset.outfits.SetOutfit(body.outfitNo, body.playerAvatarOutfitId, (Outfit)null);

        // continue the previously suspended operation
        if (mNextStep != null) mNextStep();
    }

    /// <summary>
    /// Only logs. mNextStep is never run and CompleteOutfitChange is not called, so the chain stops
    /// here.
    /// </summary>
    protected void OnCreateOutfitError(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("AddOutfitSVC failed.");
    }


    /// <summary>
    /// Step one of the sync: items in the saved active outfit that are no longer worn are removed
    /// on the server. Slots whose value is null are skipped.
    /// </summary>
    private void RemoveFromOutfit()
    {
        // compute the items that need to be removed and added
        Outfit currOutfit = mCurrAvAsset.outfits.GetOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo);
        Dictionary<GSFOID, GSFPlayerItem> differences = mCurrAvAsset.currentlyWorn.FindDifferences(currOutfit);
        List<GSFOID> removeOids = new List<GSFOID>();
        foreach (var pair in differences)
        {
            if (pair.Value == null)
                continue;

            removeOids.Add(pair.Value.oid);
        }

        // is there anything that needs to be removed?
        if (removeOids.Count > 0)
        {
            // then make the appropriate service call, continuing to the next step afterward
            OutfitsManager.Instance.RemoveOutfitItems(mCurrAvAsset.gsfPlayerAvatar.playerAvatarOutfitId, removeOids, RemoveOutfitItemsHandler, RemoveOutfitErrorHandler);
        }

        // no need to remove anything, so just continue to the next step
        else
        {
            // Nothing to remove, so the chain goes straight to the add step.
            AddToOutfit();
        }
    }


    /// <summary>
    /// Step two: items worn but not yet in the saved outfit are sent with their slot ids. addOids
    /// and slotIds stay index-aligned.
    /// </summary>
    private void AddToOutfit()
    {
        // the avatar must have a playerAvatarOutfitId here, so look it up if it is missing
        if (mCurrAvAsset.gsfPlayerAvatar.playerAvatarOutfitId == null) {
            Debug.LogError(mCurrAvAsset.gsfPlayerAvatar.outfitNo);
            mCurrAvAsset.gsfPlayerAvatar.playerAvatarOutfitId = mCurrAvAsset.outfits.GetPlayerAvatarOutfitId(mCurrAvAsset.gsfPlayerAvatar.outfitNo);
            Debug.LogError(mCurrAvAsset.gsfPlayerAvatar.playerAvatarOutfitId);
        }

        // compute the items that need to be added/removed
        Outfit currOutfit = mCurrAvAsset.outfits.GetOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo);
        Dictionary<GSFOID, GSFPlayerItem> differences = currOutfit.FindDifferences(mCurrAvAsset.currentlyWorn);
        List<GSFOID> addOids = new List<GSFOID>();

        // we also need a list of SlotIds since it's prettier to use for iteration
        List<GSFOID> slotIds = new List<GSFOID>();
        foreach (var pair in differences)
        {
            if (pair.Value == null)
                continue;

            addOids.Add(pair.Value.oid);
            slotIds.Add(pair.Key);
        }

        // is there anything that needs to be added?
        if (addOids.Count > 0)
        {
            // then make the appropriate service call, continuing to the next step afterward
            OutfitsManager.Instance.AddOutfitItems(mCurrAvAsset.gsfPlayerAvatar.playerAvatarOutfitId, addOids, slotIds, AddOutfitItemsHandler, AddOutfitErrorHandler);
        }

        // no need to add anything, so just continue to the next step
        else
        {
            SetCurrOutfit();
        }
    }


    /// <summary>
    /// Step three: the local copy of the active outfit is made to match what is worn, then the
    /// server is asked to make this button's outfit current.
    /// </summary>
    private void SetCurrOutfit()
    {
        // update the Avatar's outfit to reflect that a new set of clothes are currently being worn
        Outfit currOutfit = mCurrAvAsset.outfits.GetOutfit(mCurrAvAsset.gsfPlayerAvatar.outfitNo);
        // Clone overwrites currOutfit from currentlyWorn. This runs again on the re-entry after
        // CreateOutfit.
        currOutfit.Clone(mCurrAvAsset.currentlyWorn);

        // request to move this outfit to the new slot
        GSFOID avatarOutfitId = mCurrAvAsset.outfits.GetPlayerAvatarOutfitId((short)mOutfitNo);

        // first, check if the outfit was actually created
        if (avatarOutfitId == null)
        {
            // if it wasn't, create it and return to this function to continue the operation
            CreateOutfit((short)mOutfitNo, SetCurrOutfit);
            // After the create succeeds, OnCreateOutfit calls this method again, and the id lookup
            // then finds the new outfit.
            return;
        }

        // otherwise, continue normally... .
        OutfitsManager.Instance.SetCurrentOutfit(mCurrAvAsset, avatarOutfitId, (short)mOutfitNo, SetCurrOutfitHandler);
    }

    /// <summary>
    /// Shared end of every path: slot icons are redrawn from the current attire and the outfit
    /// buttons are refreshed.
    /// </summary>
    private void CompleteOutfitChange()
    {
        UpdateSlotsWindow(DressAvatarManager.Instance.CurrentAttire);
        EventReceiver.TriggerEvent("RefreshOutfitIcons", null);
    }


    private void RemoveOutfitErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("Remove outfit failed.");
        CompleteOutfitChange();
    }

    private void AddOutfitErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("Add outfit failed.");
        CompleteOutfitChange();
    }


    private void DressAvatarItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        CompleteOutfitChange();
    }

    private void RemoveOutfitItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        AddToOutfit();
    }

    private void AddOutfitItemsHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        SetCurrOutfit();
    }

    private void SetCurrOutfitHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // The server has accepted the switch, so the avatar and the active player avatar both now
        // point at this button's outfit.
        GSFOID outfitId = mCurrAvAsset.outfits.GetPlayerAvatarOutfitId((short)mOutfitNo);

        // update the current avatar object to reflect the change
        mCurrAvAsset.gsfPlayerAvatar.outfitNo = (short)mOutfitNo;
        mCurrAvAsset.gsfPlayerAvatar.playerAvatarOutfitId = outfitId;
        ClientManager.Instance.player.activePlayerAvatar.playerAvatarOutfitId = outfitId;

        // finally, actually dress the attire itself... (this can potentially take a bit of time to fetch the gsfItem resrouces from the server)
        Outfit outfit = null;
        // An outfit number with no record, or a record whose items are null, dresses the avatar in
        // an empty outfit.
        if (mCurrAvAsset.outfits.IsExists((short)mOutfitNo))
            outfit = mCurrAvAsset.outfits.GetOutfit((short)mOutfitNo);

        // if the outfit resource is null or its string was empty... .
        if (outfit == null)
        {
            // ... then dress the avatar nak... .
            outfit = new Outfit();
            outfit.Init();
        }

        DressAvatarManager.Instance.DressAttire(mCurrAvAsset.avatarGameObj, outfit.Clothes, false);

        // currentlyWorn is updated only after DressAttire, so the next click compares against what
        // was actually put on.
        mCurrAvAsset.currentlyWorn.Clone(outfit);
        CompleteOutfitChange();

        // Equip true is sent after the UI refresh, one notice per non-null item.
        foreach (KeyValuePair<GSFOID, GSFPlayerItem> pair in outfit.Clothes)
        {
            if (pair.Value != null)
            {
                NotificationService<bool>.Notify("Equip" + pair.Value.oid, true);
            }
        }
    }
    
    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        if (node.TagIs("OutfitNo")) // Sets the outfit number expected in the loaded csv file for this widget
        {
            mOutfitNo = node.AsInt();

            // Sets the action for this node in the dictionary so it's accessesable from other classes
            if (OutfitBtns.ContainsKey(mOutfitNo))
                OutfitBtns[mOutfitNo] = this;
            else
                OutfitBtns.Add(mOutfitNo, this);
        }
        else if (node.TagIs("Selected Icon")) // Sets the highlighted widget of the outfit button
        {
            mSelectedIcon = node.AsString();
        }
    }
    #endregion Methods - Private

    /// <summary>
    /// Null slot values detach the slot's icon. Worn items attach an icon to every slot window
    /// whose SlotId matches the key.
    /// </summary>
    private void UpdateSlotsWindow(Outfit clothesWorn)
    {
        #region Assert and Logic
        if (clothesWorn == null)
            return;
        #endregion
        
        foreach (var pair in clothesWorn.Clothes)
        {
            if (pair.Value == null)
            {
                foreach (var slotPair in USSlotWindow.slotWindows)
                {
                    if (pair.Key == slotPair.Value.SlotId)
                    {
                        slotPair.Value.DetachIcon();
                    }
                }
            }
            else
            {
                // lookup the favorite asset we're going to use for this item
                GSFAsset icon = null;
                // The loop keeps the last image that is not "Wheel Icon". If every image is a
                // wheel icon, the first image is used instead. An empty "Images" list throws here.
                for (int i = 0; i < pair.Value.item.assetMap["Images"].Count; i++)
                {
                    if(pair.Value.item.assetMap["Images"][i].groupName != "Wheel Icon")
                    {
                        icon = pair.Value.item.assetMap["Images"][i];
                    }

                }
                if (icon == null)
                    icon = pair.Value.item.assetMap["Images"][0];

                // update the slot icon
                var newItem = InventoryManager.Instance.GetItemById(pair.Value.oid);
                // An item missing from the inventory is built from the player item so the slot
                // still has an object to show.
                if (newItem == null)
                    newItem = InventoryManager.Instance.BuildGSFItem(pair.Value, false);
                newItem.isWorn = true;
                foreach (var slotPair in USSlotWindow.slotWindows)
                {
                    if (pair.Key == slotPair.Value.SlotId)
                    {
                        slotPair.Value.AttachIcon(icon, newItem, false);
                    }
                }
            }
        }
    }
}
