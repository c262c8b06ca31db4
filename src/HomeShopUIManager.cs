/*
 * Drives the home shop screen: Open loads a layout asynchronously, and the load handler pauses the
 * player, registers click handlers, builds the UI and requests the item list. The list reply
 * filters the items, computes the pages, enters the store and requests player money, and the money
 * reply draws the first page and shows a greeting. Each page has two slots; slot n on page p maps
 * to list index 2*(p-1)+n-1, and selecting a slot updates the preview and the buy button. A
 * purchase goes through a confirmation dialog and the services manager, and on success money is
 * fetched again so the buy button is re-evaluated. Closing unregisters the delegates and listeners
 * added at load and resumes the player.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HomeShopUIManager {

    public bool homeShopOpen { get { return mHomeShopOpen; } }

    public void Open()
    {
        // Nothing else changes until OnHomeShopLoaded runs with the loaded tree; mHomeShopOpen is
        // set there, not here.
        DownloadManager.LoadAsset(cHomeShopLayout, OnHomeShopLoaded, typeof(TreeNode), null, false);
    }

    public void Close()
    {
        if (mHomeShopOpen)
        {
            // Uses the close-button handler, so closing from code also restores the portrait, the
            // player and the radial menu, and clears HomeShopManager.
            CloseHomeShopHandler(null);
        }
    }

    /// <summary>
    /// hideUIOnly true skips only the goodbye emote; every other teardown step still runs. The
    /// mHomeShopOpen guard makes a second call do nothing.
    /// </summary>
    public void CloseUI(bool hideUIOnly)
    {
        if (mHomeShopOpen)
        {
            // Remove listeners
            NotificationService<ShopProductItem>.RemoveListener("ProductImageLoaded", OnItemImageLoaded);
            NotificationService<ShopProductItem>.RemoveListener("ProductTextLoaded", OnItemTextLoaded);

            // Pairs with the Enter call made in ShopItemsCallback.
            HomeShopManager.Instance.servicesManager.Exit();

            // Unregisters the click handlers added in OnHomeShopLoaded, so reopening the shop does
            // not register them a second time.
            RemoveEventDelegates();

            mHomeShopOpen = false;
            HomeShopManager.Instance.npcController.CloseNPCStore();

            TaskGUI.Instance.ToggleNewTaskAlertVisibility(true);
            EventReceiver.TriggerEvent("CloseHomeShopUI", null);
            HUDManager.Instance.ToggleHomeShop(false);

            if (!hideUIOnly)
            {
                List<string> closeCaptions = HomeShopManager.Instance.npcController.goodByeCaption;
                // Random.Range with int arguments excludes the upper bound, so the index stays
                // within 0..Count-1; the caption list needs at least one entry.
                string caption = closeCaptions[UnityEngine.Random.Range(0, closeCaptions.Count)];
                HomeShopManager.Instance.npcController.PlayChatEmote(caption);
            }
        }
    }

    /// <summary>
    /// Dropping the cached lock textures makes the next lock display load them again.
    /// </summary>
    public void CleanUp()
    {
        mLockTierTexture = null;
        mLevelRPLockTexture = null;
        mShopItems.Clear();
    }

    private void OnHomeShopLoaded(string path, object node, object param)
    {
        USPausePlayer.PausePlayer();
        TaskGUI.Instance.ToggleNewTaskAlertVisibility(false);
        mHomeShopOpen = true;
        HUDManager.Instance.ToggleHomeShop(true);

        USUserTogglePortrait.HidePortrait();
        
        // AddEventDelegate appends ": Click" to each name and records the delegate so
        // RemoveEventDelegates can undo it.
        AddEventDelegate("PagePreviousPressed", PagePreviousHandler);
        AddEventDelegate("PageNextPressed", PageNextHandler);
        AddEventDelegate("ItemSelected", ItemSelectionHandler);
        AddEventDelegate("LockImageClicked", LockImageClickedHandler);
        AddEventDelegate("BuyButtonPressed", BuyButtonHandler);
        AddEventDelegate("CloseHomeShop", CloseHomeShopHandler);

        // The asset is cast with as, so an asset that is not a TreeNode reaches SerializeFrom as
        // null.
        UIManager.Instance.SerializeFrom(node as TreeNode);

        // Starts the chain: item reply to ShopItemsCallback, then money request, then
        // PlayerMoneyCallback, which draws the first page.
        HomeShopManager.Instance.servicesManager.GetShopItems(ShopItemsCallback);

        // These refresh a slot when an item's image or text finishes loading after the page was
        // drawn; CloseUI removes them.
        NotificationService<ShopProductItem>.AddListener("ProductImageLoaded", OnItemImageLoaded);
        NotificationService<ShopProductItem>.AddListener("ProductTextLoaded", OnItemTextLoaded);
    }

    private void ShopItemsCallback(List<ShopProductItem> shopItems)
    {
        // Cleared first so that reloading the list does not duplicate entries.
        mShopItems.Clear();

        foreach (ShopProductItem productItem in shopItems)
        {
            // null means no Activity rule was found; only an explicit true lets a level-0 locked
            // item through below.
            bool? satisfied = null;
            if (productItem.GsfStoreItem.ruleProperty != null)
            {
                satisfied = CheckSatisfiedFlag(productItem.GsfStoreItem.ruleProperty);
            }
            // Locked items with RequiredLevel 0 are hidden unless their rule reports Satisfied
            // true. For example, locked, level 0, flag null is skipped; locked, level 5 is kept;
            // unlocked items are always kept.
            if (productItem.IsLocked && (productItem.RequiredLevel == 0))
            {
                if (!(satisfied == true))
                    continue;
            }

            mShopItems.Add(productItem);
        }

        // Ceiling division: 5 items at 2 per page gives (5+1)/2 = 3 pages; 0 items gives 0 pages,
        // and the label then reads "1 of 0".
        mNumPages = (mShopItems.Count + cItemsPerPage - 1) / cItemsPerPage;
        mCurrentPage = 1;

        HomeShopManager.Instance.servicesManager.Enter();
        // Drawing waits for this reply because UpdateBuyButton compares prices with the stored
        // amounts.
        HomeShopManager.Instance.servicesManager.GetPlayerMoney(PlayerMoneyCallback);
    }

    /// <summary>
    /// Depth-first search of the rule tree. It returns the parsed "Satisfied" flag of the first
    /// node whose "Expression" starts with "Activity", checks a node's own properties before its
    /// children, and returns null if no node qualifies.
    /// </summary>
    private bool? CheckSatisfiedFlag(GSFRuleProperty ruleProperty)
    {
        if (ruleProperty.properties != null)
        {
            string expr = null;
            string valueStr = null;
            bool valueBool = false;
            // All four conditions must hold; a node with an Activity expression but an unparsable
            // Satisfied value falls through to its children.
            if (ruleProperty.properties.TryGetValue("Expression", out expr) &&
                    expr.StartsWith("Activity") &&
                    ruleProperty.properties.TryGetValue("Satisfied", out valueStr) &&
                    bool.TryParse(valueStr, out valueBool))
            {
                return valueBool;
            }
        }
        if (ruleProperty.childrenGroup != null)
        {
            foreach (KeyValuePair<string, List<GSFRuleProperty>> childrenEntry in ruleProperty.childrenGroup)
            {
                List<GSFRuleProperty> children = childrenEntry.Value;

                foreach (GSFRuleProperty child in children)
                {
                    bool? satisfied = CheckSatisfiedFlag(child);
                    // The first child that gives a non-null result wins; later siblings and groups
                    // are not visited.
                    if (satisfied != null)
                    {
                        return satisfied;
                    }
                }
            }
        }
        return null;
    }

    private void PlayerMoneyCallback()
    {
        // UpdateDisplay also selects slot 1, and the welcome caption set next replaces the caption
        // that selection chose.
        UpdateDisplay();
        SetDialogueText(HomeShopManager.Instance.npcController.welcomeCaption);
    }

    private void PagePreviousHandler(object param)
    {
        // Keeps mCurrentPage within 1..mNumPages; at a boundary the click does nothing.
        if (mCurrentPage > 1)
        {
            mCurrentPage--;
            UpdateDisplay();
        }
    }

    private void PageNextHandler(object param)
    {
        if (mCurrentPage < mNumPages)
        {
            mCurrentPage++;
            UpdateDisplay();
        }
    }

    /// <summary>
    /// Redraws the page label, both arrows and both slots for mCurrentPage, then selects slot 1,
    /// which resets the preview and the buy button.
    /// </summary>
    private void UpdateDisplay()
    {
        // Current page
        string pageDisplay = mCurrentPage.ToString() + " of " + mNumPages.ToString();
        EventReceiver.TriggerEvent("HomeShopPageText", pageDisplay);

        // Previous arrow
        if (mNumPages <= 1)
        {
            // With zero or one page both arrows are hidden; otherwise each one is enabled or
            // disabled by position.
            EventReceiver.TriggerEvent("HidePrevButton", false);
        }
        else if (mCurrentPage > 1)
        {
            EventReceiver.TriggerEvent("PrevButtonEnabled", null);
        }
        else
        {
            EventReceiver.TriggerEvent("PrevButtonDisabled", null);
        }

        // Next arrow
        if (mNumPages <= 1)
        {
            EventReceiver.TriggerEvent("HideNextButton", false);
        }
        else if (mCurrentPage < mNumPages)
        {
            EventReceiver.TriggerEvent("NextButtonEnabled", null);
        }
        else
        {
            EventReceiver.TriggerEvent("NextButtonDisabled", null);
        }

        for (int i = 1; i <= cItemsPerPage; i++)
        {
            // Page 2 gives indexes 2*1+1-1 = 2 for slot 1 and 3 for slot 2.
            int itemIndex = (cItemsPerPage * (mCurrentPage - 1)) + i - 1;

            // Show or hide item image, depending if we have an item on this page
            EventReceiver.TriggerEvent("ShowHideItem" + i, (itemIndex < mShopItems.Count));

            if (itemIndex < mShopItems.Count)
            {
                // Update item price
                EventReceiver.TriggerEvent("HomeShopCost" + i, mShopItems[itemIndex].Price.ToString());

                // Update item name
                EventReceiver.TriggerEvent("HomeShopName" + i, mShopItems[itemIndex].Name);

                // Update item image
                EventReceiver.TriggerEvent("HomeShopImage" + i, mShopItems[itemIndex].Image2D);

                // Update item lock status
                UpdateLockStatus(i, itemIndex);

                // Update currency icon
                UpdateCurrencyIcon(i, itemIndex);
            }
        }

        // The selection resets to slot 1 on every redraw, including page turns.
        SelectItem(1);
    }

    private void OnItemImageLoaded(ShopProductItem productItem)
    {
        int index = mShopItems.IndexOf(productItem);
        if ((index >= 0) && ((index / cItemsPerPage) + 1 == mCurrentPage))
        {
            // Reverses the slot mapping: index 3 gives page 3/2+1 = 2 and slot 3%2+1 = 2.
            int itemNumber = (index % cItemsPerPage) + 1;
            EventReceiver.TriggerEvent("HomeShopImage" + itemNumber, mShopItems[index].Image2D);
            // The interior image goes to the preview only when the loaded item is the selected
            // slot.
            if (itemNumber == mCurrentItem)
            {
                EventReceiver.TriggerEvent("HomeShopInterior", mShopItems[index].Image2DInterior);
            }
        }
    }

    private void OnItemTextLoaded(ShopProductItem productItem)
    {
        int index = mShopItems.IndexOf(productItem);
        if ((index >= 0) && ((index / cItemsPerPage) + 1 == mCurrentPage))
        {
            int itemNumber = (index % cItemsPerPage) + 1;

            EventReceiver.TriggerEvent("HomeShopCost" + itemNumber, mShopItems[index].Price.ToString());
            EventReceiver.TriggerEvent("HomeShopName" + itemNumber, mShopItems[index].Name);

            if (itemNumber == mCurrentItem)
            {
                EventReceiver.TriggerEvent("PreviewName", mShopItems[index].Name);
                EventReceiver.TriggerEvent("PreviewCost", mShopItems[index].Price.ToString());
                EventReceiver.TriggerEvent("PreviewDescription", mShopItems[index].Description);
            }
        }
    }

    private void UpdateLockStatus(int number, int index)
    {
        // Tier locks use the shared tier texture; other locks use the level texture.
        if (mShopItems[index].IsLocked)
        {
            if (mShopItems[index].TierLocked)
            {
                SetTierLockImage(number);
            }
            else
            {
                SetRPLockImage(number, index);
            }
            EventReceiver.TriggerEvent("ShowHideLock" + number, true);
        }
        else
        {
            // Sends a null image so that an unlocked item does not keep the lock texture left by a
            // previous page.
            EventReceiver.TriggerEvent("HomeShopLock" + number, null);
            EventReceiver.TriggerEvent("ShowHideLock" + number, false);
        }
    }

    private void UpdateCurrencyIcon(int number, int index)
    {
        // Items whose currency is named "ePoints" get one icon and panel; every other currency
        // gets the other pair.
        EventReceiver.TriggerEvent("HomeShopCurrency" + number, mShopItems[index].FkCurrency.Name == "ePoints" ? "Icon GCurrency" : "Icon AWCurrency");
        EventReceiver.TriggerEvent("DefaultFace" + number, mShopItems[index].FkCurrency.Name == "ePoints" ? "Panel WsItemEstore" : "Panel WsItemBlue");
    }

    private void SetTierLockImage(int number)
    {
        // The first request starts a load with the slot number as param, and the texture is
        // applied in the callback; later calls use the cached texture. Slots that ask before the
        // load finishes each start their own load.
        if (mLockTierTexture == null)
        {
            DownloadManager.LoadAsset(USDressingAdvertizing.iconTextureName, OnTierLockTextureLoaded, typeof(Texture2D), number);
        }
        else
        {
            EventReceiver.TriggerEvent("HomeShopLock" + number, mLockTierTexture);
        }
    }

    private void OnTierLockTextureLoaded(string path, object texture, object param)
    {
        mLockTierTexture = texture as Texture2D;
        // param is the slot number passed to LoadAsset in SetTierLockImage.
        EventReceiver.TriggerEvent("HomeShopLock" + (int)param, mLockTierTexture);
    }

    private void SetRPLockImage(int number, int index)
    {
        // cNumRPLockTextures is 21, so only levels 0..20 send an image; other levels send none,
        // though UpdateLockStatus still shows the lock.
        if (mShopItems[index].RequiredLevel >= 0 && mShopItems[index].RequiredLevel < cNumRPLockTextures)
        {
            string textureName = "sp.png";
            // A single cached texture serves every level in range.
            if (mLevelRPLockTexture == null)
            {
                DownloadManager.LoadAsset(textureName, OnRPLockTextureLoaded, typeof(Texture2D), number);
            }
            else
            {
                EventReceiver.TriggerEvent("HomeShopLock" + number, mLevelRPLockTexture);
            }
        }
    }

    private void OnRPLockTextureLoaded(string path, object texture, object param)
    {
        int number = (int)param;

        mLevelRPLockTexture = texture as Texture2D;
        EventReceiver.TriggerEvent("HomeShopLock" + number, mLevelRPLockTexture);
    }

    /// <summary>
    /// The slot number is the text after the last space in the sprite name, so "Item 2" selects
    /// slot 2. A non-numeric suffix is logged, and a name with no space is ignored.
    /// </summary>
    private void ItemSelectionHandler(object param)
    {
        UIWidget sprite = (UIWidget)param;
        string spriteName = sprite.name;

        int index = spriteName.LastIndexOf(' ');
        if (index >= 0)
        {
            string numStr = spriteName.Substring(index + 1);
            try
            {
                int number = Convert.ToInt32(numStr);

                SelectItem(number);
            }
            catch
            {
                Debug.LogError("Bad item name in layout file: " + spriteName);
            }
        }
    }


    /// <summary>
    /// Highlights slot number and unhighlights the others. The preview and mCurrentItem change only
    /// if the slot maps to an existing item, so an empty slot keeps the previous selection.
    /// </summary>
    private void SelectItem(int number)
    {
        // Reset the old selected items background color
        for (int i = 1; i <= cItemsPerPage; i++)
        {
            int itemIndex = (cItemsPerPage * (mCurrentPage - 1)) + i - 1;
            if (itemIndex < mShopItems.Count)
            {
                if(i == number)
                {
                    if (mShopItems[itemIndex].FkCurrency.Name == "ePoints")
                        EventReceiver.TriggerEvent("DefaultFace" + i, "Panel WsItemEstoreSelected");
                    else
                        EventReceiver.TriggerEvent("DefaultFace" + i, "Panel WsItemGreen");
                }
                else
                {
                    if (mShopItems[itemIndex].FkCurrency.Name == "ePoints")
                        EventReceiver.TriggerEvent("DefaultFace" + i, "Panel WsItemEstore");
                    else
                        EventReceiver.TriggerEvent("DefaultFace" + i, "Panel WsItemBlue");
                }
            }
        }

        int index = (cItemsPerPage * (mCurrentPage - 1)) + number - 1;

        if( index >= 0 && index < mShopItems.Count)
        {
            mCurrentItem = number;

            EventReceiver.TriggerEvent("PreviewName", mShopItems[index].Name);
            EventReceiver.TriggerEvent("PreviewCost", mShopItems[index].Price.ToString());
            EventReceiver.TriggerEvent("PreviewDescription", mShopItems[index].Description);
            EventReceiver.TriggerEvent("HomeShopInterior", mShopItems[index].Image2DInterior);
            EventReceiver.TriggerEvent("HomeShopCurrencyPreview", mShopItems[index].FkCurrency.Name == "ePoints" ? "Icon GCurrency" : "Icon AWCurrency");
            NotificationService<GSFAsset>.Notify("DisplayPreview", mShopItems[index].Model3D);

            // true lets the NPC caption change to match the selected item's state.
            UpdateBuyButton(true /* update dialogue */);
        }
    }

    private void UpdateBuyButton( bool updateDialogue )
    {
        // Depends on mCurrentItem, which SelectItem set only after checking that its index was in
        // range.
        int index = (cItemsPerPage * (mCurrentPage - 1)) + mCurrentItem - 1;

        // Items whose currency is not named "ePoints" are checked against coinsAmount.
        long amountOfMoney = mShopItems[index].FkCurrency.Name == "ePoints" ? HomeShopManager.Instance.ePointsAmount : HomeShopManager.Instance.coinsAmount;
        // A price of 500 against a balance of 300 disables the button and shows the no-money
        // tooltip.
        if (mShopItems[index].IsLocked || amountOfMoney < mShopItems[index].Price)
        {
            string msg = String.Empty;
            EventReceiver.TriggerEvent("BuyButtonDisabled", null);
            if (mShopItems[index].IsLocked)
            {
                // Level-locked items put RequiredLevel into the localized format; a format that
                // fails leaves the tooltip empty.
                if (!mShopItems[index].TierLocked)
                {
                    string format = Localization.Instance.Get("LOC_NPCStoreUnlockToBuy");
                    try
                    {
                        msg = string.Format(format, mShopItems[index].RequiredLevel);
                    }
                    catch
                    {
                        Debug.LogError("Invalid format string for 'buy' button tool-tip");
                    }
                }
                else
                {
                    msg = Localization.Instance.Get("LOC_NPCStoreSubscribeToBuy");
                }
            }
            else
            {
                msg = Localization.Instance.Get("LOC_NPCStoreTItemNoMoney");
            }
            EventReceiver.TriggerEvent("BuyButtonToolTip", msg);

            // Animate character when selecting an item
            HomeShopManager.Instance.npcController.PlayAnimation("ClickCardNoMoney");

            // The animation above plays even when called with false after a purchase; only the
            // caption depends on this flag.
            if (updateDialogue)
            {
                if (mShopItems[index].IsLocked)
                {
                    SetDialogueText(HomeShopManager.Instance.npcController.lockedSelectedItem);
                }
                else
                {
                    SetDialogueText(HomeShopManager.Instance.npcController.noMoneySelectedItem);
                }
            }
        }
        else
        {
            EventReceiver.TriggerEvent("BuyButtonEnabled", null);
            EventReceiver.TriggerEvent("BuyButtonToolTip", String.Empty);
            if (updateDialogue)
            {
                SetDialogueText(HomeShopManager.Instance.npcController.goodSelectedItem);
            }
        }
    }

    private void LockImageClickedHandler(object param)
    {
        UIWidget sprite = (UIWidget)param;
        string spriteName = sprite.name;

        int index = spriteName.LastIndexOf(' ');
        if (index >= 0)
        {
            string numStr = spriteName.Substring(index + 1);
            try
            {
                int number = Convert.ToInt32(numStr);

                int itemIndex = (cItemsPerPage * (mCurrentPage - 1)) + number - 1;

                if (itemIndex >= 0 && itemIndex < mShopItems.Count)
                {
                    // Only tier-locked items open the banner, and only when it is not already
                    // visible; other slots do nothing.
                    if (mShopItems[itemIndex].IsLocked &&
                        mShopItems[itemIndex].TierLocked &&
                        !BillboardAdvertizingUIManager.Instance.visible)
                    {
                        BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.Collection, "locked_item");
                    }
                }
            }
            catch
            {
                Debug.LogError("Bad image name in layout file: " + spriteName);
            }
        }
    }

    private void BuyButtonHandler(object param)
    {
        // Clears queued dialogs before showing the confirmation; the No button gets no callback.
        MessageDialogManager.Instance.ClearQueue();
        ConfirmMessage messageBox = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Buy", Localization.Instance.Get("LOC_Buy_House_Confirmation")) as ConfirmMessage;
        messageBox.ConfigureConfirmButton(BuyCurrentItem, "Yes");
        messageBox.ConfigureCancelButton(null, "No");
    }

    private void BuyCurrentItem()
    {
        // The index is computed again when Yes is pressed, from the page and selection current at
        // that moment.
        int index = (cItemsPerPage * (mCurrentPage - 1)) + mCurrentItem - 1;
        if (index >= 0 && index < mShopItems.Count)
        {
            HomeShopManager.Instance.servicesManager.BuyItem(mShopItems[index], OnBuyCompleted);
        }
    }

    private void OnBuyCompleted(ProductItemTransactionResponse response)
    {
        if (response.transactionOk)
        {
            // UpdateMoneyCallback refreshes the buy button with false, so the buy caption set
            // below is not replaced.
            HomeShopManager.Instance.servicesManager.GetPlayerMoney(UpdateMoneyCallback);
            HomeShopManager.Instance.npcController.PlayAnimation("BuyItem");
            SetDialogueText(HomeShopManager.Instance.npcController.buyCaption);
        }
        else
        {
            // The service's error text is shown with a retry hint; money and selection are left
            // unchanged.
            MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, string.Empty, response.errorDescription + " Please try again later.");
        }
    }

    private void SetDialogueText( List<string> captions )
    {
        string caption = captions[UnityEngine.Random.Range(0, captions.Count)];
        EventReceiver.TriggerEvent("NPCCaption", caption);
    }

    private void UpdateMoneyCallback()
    {
        UpdateBuyButton( false );
    }

    private void CloseHomeShopHandler(object param)
    {
        // CloseUI runs first so listeners, delegates and the open flag are torn down before the
        // manager is cleared and the player resumes.
        CloseUI(false);

        USUserTogglePortrait.ShowPortrait();
        HomeShopManager.Instance.Clear();

        USResumePlayer.ResumePlayer();
        RadialMenuManager.Instance.SetActive(true);
        RadialMenuManager.Instance.DeactivateCamera();
    }

    private void AddEventDelegate(string eventName, EventDelegate.EvntDelegate eventHandler)
    {
        EventDelegate eventDelegate = new EventDelegate();
        // The registered name is the layout event name with ": Click" appended.
        eventDelegate.eventName = eventName + ": Click";
        eventDelegate.callback = eventHandler;

        EventReceiver.RegisterEvent(eventDelegate);
        mEventDelegates.Add(eventDelegate);
    }

    private void RemoveEventDelegates()
    {
        foreach (EventDelegate eventDelegate in mEventDelegates)
        {
            EventReceiver.UnregisterEvent(eventDelegate);
        }
        mEventDelegates.Clear();
    }

    /// <summary>
    /// Filled by AddEventDelegate and emptied by RemoveEventDelegates.
    /// </summary>
    private List<EventDelegate> mEventDelegates = new List<EventDelegate>();
    /// <summary>
    /// Two slots per page; every slot-to-index mapping and the page count use this value.
    /// </summary>
    private const int cItemsPerPage = 2;
    private const int cNumRPLockTextures = 21;
    private const string cHomeShopLayout = "UI/Layouts/HomeShop_Layout.txt";

    private int mCurrentPage = 1;
    private int mNumPages;
    /// <summary>
    /// A 1-based slot on the current page, not an index into mShopItems.
    /// </summary>
    private int mCurrentItem = 1;
    private bool mHomeShopOpen = false;
    private Texture2D mLockTierTexture = null;
    private Texture2D mLevelRPLockTexture = null;
    /// <summary>
    /// The filtered list in display order; slot indexes and IndexOf lookups both refer to it.
    /// </summary>
    private List<ShopProductItem> mShopItems = new List<ShopProductItem>();
}
