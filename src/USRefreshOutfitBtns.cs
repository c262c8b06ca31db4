/*
 * Refreshes the outfit buttons and, when needed, the avatar's clothes and idle animation.
 * FireEvent first settles the avatar's outfit number: it is forced to 1 in free-play mode, raised
 * to 1 when outfits are allowed but none is selected, and set to 0 when none are allowed. It then
 * walks every button in USOutfitChange.OutfitBtns. Outfits whose contents are already in memory
 * set their button state at once. Outfits known only by id start a LoadOutfitItemsCmd, which
 * fetches the items from the server and updates the button when the response arrives.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script controls/adjusts the state of the outfit buttons when the user clicks on each outfit buttons.
/// </summary>
public class USRefreshOutfitBtns : GameEvents
{
    #region Supporting Classes
    /// <summary>
    /// One server fetch of a single outfit's items. Each instance sits in the static list from Load
    /// until one of its handlers runs.
    /// </summary>
    private class LoadOutfitItemsCmd
    {
        // Holds the list of outfits needing load so we don't try to fetch the same outfit twice
        private static List<LoadOutfitItemsCmd> mLoadInProgress = new List<LoadOutfitItemsCmd>();

        #region Fields
        private GSFOID mPlayerAvatarOutfitId;
        private GSFOID mPlayerId;
        private short mOutfitNo;
        private PresetOutfits mPresetOutfits;
        private bool mRedressNeeded;
        #endregion

        /// <summary>
        /// redressNeeded decides whether the response also dresses the avatar in the loaded outfit.
        /// </summary>
        public LoadOutfitItemsCmd(short outfitNo, GSFOID playerAvatarOutfitId, GSFOID playerId, PresetOutfits presetOutfits, UIButton btn, UISubPicture img, string side, bool redressNeeded)
        {
            mPlayerAvatarOutfitId = playerAvatarOutfitId;
            mPlayerId = playerId;
            mOutfitNo = outfitNo;
            mPresetOutfits = presetOutfits;
            mRedressNeeded = redressNeeded;
        }
        public void Load()
        {
            // The command is added before the request goes out, so it stays referenced until a
            // handler removes it.
            mLoadInProgress.Add(this);
            OutfitsManager.Instance.GetOutfitItems(mPlayerAvatarOutfitId, mPlayerId, OutfitItemsResponse, OutfitItemsErrorHandler);
        }

        private void OutfitItemsResponse(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
        {
            var body = (GSFGetOutfitItemsSvc.GSFResponse)response.Body;
            // Stores the fetched items under this number and id, so later GetOutfit calls return
            // contents instead of null.
            mPresetOutfits.SetOutfit(mOutfitNo, mPlayerAvatarOutfitId, body.outfitItems);

            var assets = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;
            // The button shows as clothed only when the response holds at least one item. It
            // counts as selected when its number matches the avatar's outfitNo at the time the
            // response arrives.
            if (body.outfitItems.Count > 0)
                SetOutfitBtnState(mOutfitNo, mOutfitNo == assets.gsfPlayerAvatar.outfitNo, true);
            else
                SetOutfitBtnState(mOutfitNo, mOutfitNo == assets.gsfPlayerAvatar.outfitNo, false);

            // This is true only for the selected button after FireEvent changed the outfit number.
            // The outfit is looked up by id, which SetOutfit has just filled.
            if (mRedressNeeded)
            {
                Outfit outfit = mPresetOutfits.GetOutfit(mPlayerAvatarOutfitId);
                DressAvatarManager.Instance.DressAttire(assets.avatarGameObj, outfit.Clothes, false);
            }

            mLoadInProgress.Remove(this);
        }

        /// <summary>
        /// On error the button keeps its previous state, and the command is dropped from the list.
        /// </summary>
        protected void OutfitItemsErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
        {
            Debugger.LogError("LoadOutfitItemCmd error: " + response.ToString());
            mLoadInProgress.Remove(this);
        }
    }

    #endregion

    #region Methods
    public override void FireEvent(object param)
    {
        var assets = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;

        bool redressNeeded = false;

        // In free play, outfit 1 is always the shown one, so the avatar is always redressed.
        if (GameSettings.isFreePlayMode)
        {
            assets.gsfPlayerAvatar.avatar.maxOutfits = 1;
            assets.gsfPlayerAvatar.outfitNo = 1;
            redressNeeded = true;
        }
        else if (assets.gsfPlayerAvatar.avatar.maxOutfits > 0)
        {
            // With maxOutfits 3 and outfitNo 0, the number becomes 1 and a redress is needed; with
            // outfitNo 2 nothing changes.
            if (assets.gsfPlayerAvatar.outfitNo < 1)
            {
                assets.gsfPlayerAvatar.outfitNo = 1;
                redressNeeded = true;
            }
        }
        else
        {
            assets.gsfPlayerAvatar.outfitNo = 0;
        }


        foreach (KeyValuePair<int, USOutfitChange> pair in USOutfitChange.OutfitBtns)
        {
            // it would have been better to reference the widget and avoid the string compares, but the widget is hard to reach... .
            UISubPicture selectedImg = pair.Value.selectImg;
            bool btnSelected = (pair.Key == assets.gsfPlayerAvatar.outfitNo);
            string side = ""; // eliminated this requirement in the UI

            // lookup the outfit
            short outfitNumber = (short)pair.Key;
            // If IsExists is true but GetOutfit returns null, the id is known but the contents are
            // not loaded yet, so a fetch is started.
            if (assets.outfits.IsExists(outfitNumber))
            {
                Outfit outfit = assets.outfits.GetOutfit(outfitNumber);

                if (outfit == null)
                {
                    var cmd = new LoadOutfitItemsCmd(outfitNumber, assets.outfits.GetPlayerAvatarOutfitId(outfitNumber), ClientManager.Instance.player.oid, assets.outfits, null, selectedImg, side,
                                                     (btnSelected && redressNeeded));
                    cmd.Load();
                }
                else
                {
                    // update the button status
                    if (outfit.GetClothes().Count > 0)
                        SetOutfitBtnState(outfitNumber, btnSelected, true);
                    else
                        SetOutfitBtnState(outfitNumber, btnSelected, false);
                }
            }
            else
            {
                // An outfit with no record shows as empty. If it is the selected one and a redress
                // is needed, the avatar wears a freshly initialised empty Outfit.
                SetOutfitBtnState(outfitNumber, btnSelected, false);
                if (outfitNumber == assets.gsfPlayerAvatar.outfitNo && redressNeeded)
                {
                    Outfit naked = new Outfit();
                    naked.Init();
                    DressAvatarManager.Instance.DressAttire(assets.avatarGameObj, naked.Clothes, false);
                }
            }
        }

        // start the default idle animation for the avatar
        GameObject avatarGameObj = assets.avatarGameObj;
        // Assumes the avatar has CharacterAnimations, a missing one throws here. An avatar without
        // an Animation child starts no idle.
        Animation avatarAnimation = avatarGameObj.GetComponentInChildren<Animation>();
        // Returning here also skips adding MannequinAnimations.
        if (avatarAnimation == null) return;
        CharacterAnimations characterAnims = avatarGameObj.GetComponent<CharacterAnimations>();
        // Plays the first idle clip and stops any other clips.
        if (characterAnims.idles.Length > 0)
            avatarAnimation.Play(characterAnims.idles[0].name, UnityEngine.PlayMode.StopAll);
        else
            Debugger.LogError("Error: Character Animations script doesn't have an idle animation.");

        //animation attached to this character
        if (avatarAnimation.gameObject.GetComponent<MannequinAnimations>() == null)
            avatarAnimation.gameObject.AddComponent<MannequinAnimations>();
    }

    #region Helper Functions
    /// <summary>
    /// Widget names are a tag plus the outfit number. For outfit 2 these are "ClothSelect2",
    /// "ClothsHolder2", "FullSlot2", "EmptySlot2" and "MembersIcon 2", the last with a space.
    /// Widgets that are not found are skipped.
    /// </summary>
    public static void SetOutfitBtnState(int outfitNumber, bool isSelected, bool isClothed)
    {
        string clothsHolderControlTag = "ClothsHolder";
        string clothsArrowControlTag = "ClothSelect";
        string emptyClothsIconTag = "EmptySlot";
        string fullClothsIconTag = "FullSlot";
        string membersIconTag = "MembersIcon ";
        
        UIWidget bg = UIManager.Instance.root.FindWidget("OutfitSlots");
        // if we have not found the root widget, just return
        if (bg == null)
            return;

        // Cloth Arrow
        UIWidget clothsHolderControl = bg.FindWidget(clothsArrowControlTag + outfitNumber);
        // The widget tagged "ClothSelect" is visible only while its outfit is selected, and the
        // one tagged "ClothsHolder" only while it is not.
        if (clothsHolderControl != null)
        {
            clothsHolderControl.visible = isSelected;
        }

        // Cloth Holder
        UIWidget clothsArrowControl = bg.FindWidget(clothsHolderControlTag + outfitNumber);
        if (clothsArrowControl != null)
        {
            clothsArrowControl.visible = !isSelected;
        }

        // Full Slot
        UIWidget fullClothsIcon = bg.FindWidget(fullClothsIconTag + outfitNumber);
        if (fullClothsIcon != null)
        {
            fullClothsIcon.visible = isClothed;
        }

        // Empty Slot
        UIButton emptyClothsIcon = bg.FindWidget(emptyClothsIconTag + outfitNumber) as UIButton;
        if (emptyClothsIcon != null)
        {
            // The empty-slot button stays visible either way; only its prefix changes with the
            // clothed state.
            if (isClothed)
            {
                emptyClothsIcon.prefix = "Button ClothsFull";
            }
            else
            {
                emptyClothsIcon.prefix = "Button ClothsEmpty";
            }
        }

        AvatarAssets assets = DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets;
        UIWidget membersIcon = bg.FindWidget(membersIconTag + outfitNumber);
        if (membersIcon != null)
        {
            // Shown for numbers above maxOutfits, so with maxOutfits 1 every button from 2 up
            // shows it.
            membersIcon.visible = (outfitNumber > assets.gsfPlayerAvatar.avatar.maxOutfits);
        }
    }
    #endregion
    #endregion
}
