/*
 * Specializes the shared shop root for a store run by an NPC. Open points the NPC store service at
 * a store id, requests product items sorted by lock level, switches the HUD to NPC-shop mode, and
 * shows the NPC's title and relationship level. Purchases go through NPCStoreSVCS. "ePoints" items
 * first check the player's eStore balance and ask for confirmation. Thumbnail clicks and finished
 * purchases make the current NPC say a random caption from its script lists, play an animation,
 * and set the buy button tooltip. Many steps index listRelationships by
 * USNPCStoreManager.Instance.currentNPC, so that entry must exist first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This script will be the root script for all shop related GUI
/// It will handle all hide/show interaction for sub GUIs
/// </summary>
public class USNPCShopRoot : USShopRoot
{
    /// <summary>
    /// Lowercased NPC names that begin with this prefix have it removed before they are matched
    /// against the title's children.
    /// </summary>
    private const string npcPrefix = "npc_";
	

    public void Open(GSFOID storeId, string npcName)
    {
        (NPCStoreManager.Instance.services as NPCStoreSVCS).currentNPCStoreID = storeId;
        // The items arrive asynchronously, and OnLoadMerchandices runs when the response comes
        // back.
        NPCStoreManager.Instance.GetProductItems(null, ShopEnums.ItemSorting.ByLockLevel, OnLoadMerchandices);
        HUDManager.Instance.ToggleNPCShopHUD(true, this);

        USUserTogglePortrait.HidePortrait();

        // The first title child whose lowercased name contains the NPC name becomes visible, and
        // the other children keep their visibility. For example, "NPC_Baker" becomes "baker" and
        // matches a child named "Title Baker".
        if (!string.IsNullOrEmpty(npcName))
        {
            UIWidget title = owner.FindWidget("Title");

            if (title != null)
            {
                npcName = npcName.ToLower();
                
                if (npcName.StartsWith(npcPrefix))
                {
                    npcName = npcName.Substring(npcPrefix.Length);
                }

                foreach (UIWidget w in title.children)
                {
                    if (w.name.ToLower().Contains(npcName))
                    {
                        w.visible = true;
                        break;
                    }
                }
            }
        }

		UIBitmapFont npcLevel =  owner.FindWidget("LevelNumber") as UIBitmapFont;
		if(npcLevel != null)
		{
			// The level shown is at least 1, so a level of 0 or below displays "1".
			int currLevel = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].level;
			if(currLevel <= 0)
			{
				currLevel = 1;
			}
			npcLevel.SetChars(currLevel.ToString());
		}
    }

    public override void Close()
    {
        base.Close();
        HUDManager.Instance.ToggleNPCShopHUD(false, null);

        DownloadManager.Instance.ConditionalUnloadResourceByID(USWorldShopManager.Instance.mWorldShopOID);
    }
	
	/// <summary>
	/// The base class processes the items first, and only then is the NPC controller notified.
	/// </summary>
	protected override void OnLoadMerchandices(GetProductItemsResponse response)
	{
		base.OnLoadMerchandices(response);
		
		// Let NPC Controller know that we are supposed to display a store
        NotificationService<bool>.Notify("Display NPC Store", true);
	}

    public override void BuyMerchandise()
    {
        // For "ePoints" items the eStore stat is compared with GsfStoreItem.price. With too few
        // points the eStore coins layout loads and no purchase starts. Other currencies buy at
        // once without a confirmation dialog.
        if (mChosenMerchandise.FkCurrency.Name == "ePoints")
        {
            int pointsAvailable = PlayerStatsUpdater.Instance.GetPlayerStatValue(GSFPlayerStatsType.GSFValue.ESTORE);

            if (pointsAvailable < mChosenMerchandise.GsfStoreItem.price)
            {
                DownloadManager.LoadAsset("UI/Layouts/E_Store_Coins_Layout.txt", EStoreConfirmation.LoadeStoreCoins, typeof(TreeNode));
            }
            else
            {                
                string confirmation = "Are you sure you want to spend " + mChosenMerchandise.Price + " eStore points on " + mChosenMerchandise.Name + "?";
                ConfirmMessage msg = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Confirm", confirmation) as ConfirmMessage;
                msg.ConfigureConfirmButton(ConfirmEstoreBuy, "Yes");
                msg.ConfigureCancelButton(null, "No");
            }
         }
         else
         {        
            (NPCStoreManager.Instance.services as NPCStoreSVCS).BuyProductItem(mChosenMerchandise, BuyTransactionCompleted);
         }
     }

    /// <summary>
    /// This is run by the dialog's "Yes" button and sends the same purchase request as the direct
    /// path.
    /// </summary>
    protected override void ConfirmEstoreBuy()
    {
        (NPCStoreManager.Instance.services as NPCStoreSVCS).BuyProductItem(mChosenMerchandise, BuyTransactionCompleted);
    }

    protected override void BuyTransactionCompleted(ProductItemTransactionResponse response)
    {
        base.BuyTransactionCompleted(response);

        // Random.Range with integers excludes its upper bound, so the index runs from 0 to Count
        // minus 1. The list needs at least one entry.
        List<string> clipNames = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.buyCaption;

        string text = clipNames[UnityEngine.Random.Range(0, clipNames.Count)].Clone() as string;
        USNPCStoreDataConectionManager.Instance.SetCaption(text);

        NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.PlayAnimation("BuyItem");
    }

    public override void OnThumbnailClicked(ShopProductItem merchandiseClicked, bool isLocked)
    {
        base.OnThumbnailClicked(merchandiseClicked, isLocked);

        // The checks run in order: locked, coins above playerNormalMoney, ePoints above
        // playerRealMoney, and otherwise affordable. A locked item that is also too expensive
        // therefore gets the locked caption.
        bool cashChosen = merchandiseClicked.FkCurrency.Name == "Coinz";
        bool eStoreChosen = merchandiseClicked.FkCurrency.Name == "ePoints";

        UIWidget widgetPanel = string.IsNullOrEmpty(merchandiseClicked.CollectionName) ? owner.FindWidget("WsDetails") : owner.FindWidget("WsDetailsCollection");

		// widgetPanel is dereferenced without a check, so the chosen details panel must exist in
		// the layout.
		UIButton buyButton = widgetPanel.FindWidget("BuyBTN") as UIButton;

        if (isLocked)
        {           
            List<string> clipNames = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.lockedSelectedItem;
   
            string text = clipNames[UnityEngine.Random.Range(0, clipNames.Count)].Clone() as string;
            USNPCStoreDataConectionManager.Instance.SetCaption(text);

            NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.PlayAnimation("ClickCardNoMoney");

			if(buyButton != null)
			{
				string newToolTip = USNPCStoreManager.strTBuyLocked.Clone() as string;
				// In the tooltip, %1 becomes the required level and %2 becomes the NPC's name
				// after NPCController.ReplaceName.
				newToolTip = newToolTip.Replace("%1", merchandiseClicked.RequiredLevel.ToString());
				newToolTip = newToolTip.Replace("%2", NPCController.ReplaceName(NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.npcName));
				buyButton.tooltip = newToolTip;
				buyButton.SetDirty();
			}
        }
        else if (cashChosen && merchandiseClicked.Price > USNPCStoreManager.Instance.playerNormalMoney)
        {            
            List<string> clipNames = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.noMoneySelectedItem;

            string text = clipNames[UnityEngine.Random.Range(0, clipNames.Count)].Clone() as string;
            USNPCStoreDataConectionManager.Instance.SetCaption(text);

            NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.PlayAnimation("ClickCardNoMoney");
		
			if(buyButton != null)
			{
				buyButton.tooltip = USNPCStoreManager.strTBuyNoMoney;
				buyButton.SetDirty();
			}
        }
        else if (eStoreChosen && merchandiseClicked.Price > USNPCStoreManager.Instance.playerRealMoney)
        {
            List<string> clipNames = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.noMoneySelectedItem;

            string text = clipNames[UnityEngine.Random.Range(0, clipNames.Count)].Clone() as string;
            USNPCStoreDataConectionManager.Instance.SetCaption(text);

            NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.PlayAnimation("ClickCardNoMoney");
		
			if(buyButton != null)
			{
				buyButton.tooltip = USNPCStoreManager.strTBuyNoMoney;
				buyButton.SetDirty();
			}
        }
        else
        {
            List<string> clipNames = NPCManager.Instance.listRelationships[USNPCStoreManager.Instance.currentNPC].script.goodSelectedItem;
            
            string text = clipNames[UnityEngine.Random.Range(0, clipNames.Count)].Clone() as string;
            USNPCStoreDataConectionManager.Instance.SetCaption(text);
        
			if(buyButton != null)
			{
				buyButton.tooltip = USNPCStoreManager.strTBuyUnlocked;
				buyButton.SetDirty();
			}
        }      
    }

    public override void OnInit()
    {
        // Only the menu id is set here. The store request waits until Open is called.
        mMenuId = HUDManager.MenuState.NPCShop;
    }

    public override void OnTopMenuChange(HUDManager.MenuState topMenu)
    {
        base.OnTopMenuChange(topMenu);
    }

    public override void OnOpen()
    {
        // The HUD is limited to the coin, guide, settings and logout buttons, with the other
        // widgets switched individually.
        owner.visible = true;
        USHomeEditInterface.IsVisible = false;

        HUDManager.Instance.CurrentVisibleButtons = HUDManager.HUDButtons.Coin | HUDManager.HUDButtons.Guide |
            HUDManager.HUDButtons.Settings | HUDManager.HUDButtons.LogOut;

		HUDManager.Instance.SetEmotesBtnVisibility(true);
        HUDManager.Instance.SetPortraitBtnVisibility(false);
        HUDManager.Instance.SetMiniMapBtnVisibility(false);
        HUDManager.Instance.SetMessageCenterBtnVisibility(false);
        HUDManager.Instance.SetSubscribeBtnVisibility(false);
        HUDManager.Instance.SetInventoryBtnVisibility(true);
		HUDManager.Instance.MissionHUDVisibility(false);
        NotificationService<bool>.Notify("ToggleMobQuestHUD", false);
        HUDManager.Instance.DisableStoreButton(true);
        HUDManager.Instance.DisableTravelButton(true);

        // The HUD frame is inserted at front index 0, and the dock is minimized while the shop is
        // open.
        UIManager.Instance.InsertFrontFrameAt(USHUDInterface.Instance.owner as UIFrame, 0);
        USUserToggleDock.MinimizeDock();
    }
    
    public override void OnClose()
    {
        USHomeEditInterface.IsVisible = true;

        HUDManager.Instance.SetPortraitBtnVisibility(true);
        HUDManager.Instance.SetMiniMapBtnVisibility(true);
        HUDManager.Instance.SetMessageCenterBtnVisibility(true);
        HUDManager.Instance.SetSubscribeBtnVisibility(true);
        HUDManager.Instance.DisableStoreButton(false);
        HUDManager.Instance.DisableTravelButton(false);
        HUDManager.Instance.ShowDefaultHUD();
        
        // Emotes, inventory and the dock are restored only when HandleInteraction returns false.
        if (!HUDManager.Instance.HandleInteraction())
        {
            HUDManager.Instance.SetEmotesBtnVisibility(true);
            HUDManager.Instance.SetInventoryBtnVisibility(true);
            USUserToggleDock.RestoreDock();
        }

    }
}
