/*
 * Shows one quest award in the item reward popup and hands control back through an OnClose
 * callback. Load stores the award and downloads the layout. The layout callback registers the
 * button handler, sets the header, and names the item either from a downloaded text asset or from
 * its stat type before loading the image. Once the image arrives, the inventory or player stats
 * are refreshed. While a loading screen is active, no popup is shown and only the inventory or
 * stats are refreshed.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestGiftUI
{
	public delegate void OnClose(bool additionalAction);

	/// <summary>
	/// crownHeader picks which of the two headers is shown. A null award only logs an error and
	/// never calls onClose.
	/// </summary>
	public void Load(GSFQuestAwardElement award, bool crownHeader = false, OnClose onClose = null)
	{
		mAward = award;
		mCrownHeader = crownHeader;
		mOnClose = onClose;

		if(mAward != null)
		{
			if(!AWLoadingScreen.isActive)
			{
				DownloadManager.LoadAsset("UI/Layouts/Task/ItemReward_Layout.txt", OnLayoutLoaded, typeof(TreeNode));
			}
			else if(mAward.playerItem != null)
			{
				UpdateInventory();
			}
			else
			{
				PlayerStatsUpdater.Instance.GetPlayerStats();
			}
		}
		else
		{
			Debugger.LogError("QuestGiftUI: Invalid award");
		}
	}

	/// <summary>
	/// Oid text for log messages, or "?" when the award has no player item.
	/// </summary>
	string awardOid
	{
		get
		{
			return mAward.playerItem != null ? mAward.playerItem.oid.ToString() : "?";
		}
	}

	void OnLayoutLoaded(string path, object node, object param)
	{
		if(node != null && node is TreeNode)
		{
			HUDManager.Instance.ToggleNotifications(true);
						
			UIManager.Instance.SerializeFrom((TreeNode)node);

			mButtonsHandler = new EventDelegate();
			mButtonsHandler.eventName = "ItemButtonPressed: Click";
			mButtonsHandler.callback = OnButtonPressed;
			EventReceiver.RegisterEvent(mButtonsHandler);

			EventReceiver.TriggerEvent("ShowRegularHeader", !mCrownHeader);
			EventReceiver.TriggerEvent("ShowCrownHeader", mCrownHeader);

			List<GSFAsset> assets;

			// A text asset names the item. Otherwise only stat awards with no player item can be
			// named, as delta plus unit, e.g. 50 experience gives "50 XP Points". An item without
			// text closes the popup at once.
			if(mAward.asset.assetMap.TryGetValue("Text", out assets) && assets.Count > 0)
			{
				DownloadManager.LoadAsset(assets[0], OnTextLoaded, typeof(TreeNode));
			}
			else if(mAward.playerItem == null)
			{
				string title = "?";

				object rawType = PlayerStatsUpdater.Instance.GetStatTypeFromOID(mAward.oid);
				if(rawType != null)
				{
					GSFPlayerStatsType.GSFValue statType = (GSFPlayerStatsType.GSFValue)(int)rawType;

					switch(statType)
					{
						case GSFPlayerStatsType.GSFValue.EXPERIENCE:
							title = mAward.delta + " XP Points";
							// When GetRewardState(0) is NoXPPointsAndBillboard, mLevelUp is set;
							// it is later passed to mOnClose and shows the level-up billboard on
							// close.
							if(FreePlayModeManager.Instance.GetRewardState(0) == FreePlayModeManager.RewardState.NoXPPointsAndBillboard)
							{
								mLevelUp = true;
							}
							break;

						case GSFPlayerStatsType.GSFValue.MONEY:
							title = mAward.delta + " AW Coins";
							break;
					}
				}
				
				EventReceiver.TriggerEvent("ShowCollectionItem", false);
				EventReceiver.TriggerEvent("ShowNoCollectionItem", true);
				EventReceiver.TriggerEvent("NoCollectionItemName", title);
				EventReceiver.TriggerEvent("UseNowButtonDisabled", null);

				LoadImage();
			}
			else
			{
				Debugger.LogError("QuestGiftUI: No JSON file - " + awardOid);
				OnButtonPressed("Close");
			}
		}
		else
		{
			Debugger.LogError("QuestGiftUI: Invalid layout file");
		}
	}

	void OnTextLoaded(string path, object node, object param)
	{
		if(node != null && node is TreeNode)
		{
			TreeNode root = (TreeNode)node;
			if(root.children != null)
			{
				string title = string.Empty;

				foreach(TreeNode child in root.children)
				{
					if(child.TagIs("Name"))
					{
						// The name is pluralised by appending "s" unless delta is 1, e.g. "Hat"
						// with delta 3 gives "3 Hats".
						title = mAward.delta == 1 ? child.AsString() : (mAward.delta + " " + child.AsString() + "s");
					}
					else if(child.TagIs("Collection_Name"))
					{
						mCollectionName = child.AsString();
					}
				}

				// A collection name switches the popup to its collection variant and is kept for
				// ViewItem.
				if(!string.IsNullOrEmpty(mCollectionName))
				{
					EventReceiver.TriggerEvent("CollectionNameText", mCollectionName);
					EventReceiver.TriggerEvent("CollectionItemName", title);
					EventReceiver.TriggerEvent("ShowCollectionItem", true);
					EventReceiver.TriggerEvent("ShowNoCollectionItem", false);
				}
				else
				{
					EventReceiver.TriggerEvent("NoCollectionItemName", title);
					EventReceiver.TriggerEvent("ShowCollectionItem", false);
					EventReceiver.TriggerEvent("ShowNoCollectionItem", true);
				}

				// Use Now stays disabled while the task menu is open or when the award is not an
				// inventory item.
				if(HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.Task) || mAward.playerItem == null)
				{
					EventReceiver.TriggerEvent("UseNowButtonDisabled", null);
				}
				else
				{
					EventReceiver.TriggerEvent("UseNowButtonEnabled", null);
				}

				LoadImage();
			}
		}
		else
		{
			Debugger.LogError("QuestGiftUI: Invalid JSON file " + awardOid);
			OnButtonPressed("Close");
		}
	}

	void LoadImage()
	{
		List<GSFAsset> assets;

		bool imageLoaded = false;

		if(mAward.asset.assetMap.TryGetValue("Images", out assets) && assets.Count > 0)
		{
			// Only the first image outside the inventory and wheel icon groups is requested.
			for(int i = 0; i < assets.Count && !imageLoaded; i++)
			{
				if(assets[i].groupName != "Inventory Icon" && assets[i].groupName != "Wheel Icon")
				{					
					DownloadManager.LoadAsset(assets[i], OnImageLoaded, typeof(Texture2D), null, true);
					imageLoaded = true;
				}
			}
		}

		if(!imageLoaded)
		{
			Debugger.LogError("QuestGiftUI: No image file " + awardOid);
		}
	}

	void OnImageLoaded(string path, object texture, object param)
	{
		if(texture != null && texture is Texture2D)
		{
			if(!string.IsNullOrEmpty(mCollectionName))
			{
				EventReceiver.TriggerEvent("CollectionItemImage", (Texture2D)texture);
			}
			else
			{
				EventReceiver.TriggerEvent("NoCollectionItemImage", (Texture2D)texture);
			}
			
			if(mAward.playerItem != null)
			{
				// mItem is set only here, so UseItem sees null until the image has loaded.
				mItem = UpdateInventory();
			}
			else
			{
				PlayerStatsUpdater.Instance.GetPlayerStats();
			}
		}
		else
		{
			Debugger.LogError("QuestGiftUI: Invalid image " + awardOid);
		}
	}

	/// <summary>
	/// Looks up the awarded item in the inventory and builds it from the server item if absent. It
	/// then switches the inventory grid to the item's category, or to avatar items when there is no
	/// item, and requests that inventory.
	/// </summary>
	protected ItemBase UpdateInventory()
	{
		GSFPlayerItem playerItem = mAward.playerItem;

		ItemBase item = playerItem != null ? InventoryManager.Instance.GetItemById(playerItem.oid) : null;
		if(item == null && playerItem != null)
		{
			item = InventoryManager.Instance.BuildGSFItem(playerItem, true);
		}
		
		ItemFilterType type = item != null ? InventoryManager.Instance.GetItemFilterType(item) : ItemFilterType.AvatarItem;
		USPopulateInventoryGrid.Instance.SetCategory(type);
		InventoryManager.Instance.GetInventory(OnInventoryLoaded, type, false);

		return item;
	}

	void OnInventoryLoaded(List<List<ItemBase>> items)
	{
		USPopulateInventoryGrid.Instance.OnInventoryLoaded(items);
	}

	/// <summary>
	/// Every button closes the popup and unregisters the handler. View and Use report to mOnClose
	/// themselves; any other name, including the internal "Close", passes mLevelUp as the
	/// additionalAction flag.
	/// </summary>
	void OnButtonPressed(object param)
	{
		if(mButtonsHandler != null)
		{
			EventReceiver.UnregisterEvent(mButtonsHandler);
		}

		EventReceiver.TriggerEvent("CloseQuestGiftUI", null);
		HUDManager.Instance.ToggleNotifications(false);

		string buttonName = (string)param;
		if(buttonName == "View")
		{
			ViewItem();
		}
		else if(buttonName == "Use")
		{
			UseItem();
		}
		else if(mOnClose != null)
		{
			mOnClose(mLevelUp);
		}

		if(mLevelUp)
		{
			BillboardAdvertizingUIManager.Instance.Show(BillboardAdvertizingUIManager.Banner.LevelUp, "level_limit");
		}
	}

	void ViewItem()
	{
		if(mOnClose != null)
		{
			mOnClose(true);
		}

		JournalManager.Instance.collectionId = CollectionsManager.Instance.FindCollectionByName(mCollectionName);
		JournalManager.Instance.Toggle(true, Journal.Tabs.Collections);
	}

	/// <summary>
	/// Clothing is put on the player after reporting false. Consumables are applied, and otherwise
	/// the player travels to the home yard when in a zone, both after reporting true. If none of
	/// these applies, mOnClose is not called.
	/// </summary>
	void UseItem()
	{
		ItemFilterType type = mItem != null ? InventoryManager.Instance.GetItemFilterType(mItem) : ItemFilterType.AvatarItem;
		if(type == ItemFilterType.Clothing)
		{
			if(mOnClose != null)
			{
				mOnClose(false);
			}

			Clothing clothing = mItem is Clothing ? (Clothing)mItem : new Clothing(mItem);
			clothing.OnDroppedOnPlayer(PlayerController.Instance.gameObject);
		}
		else if(type == ItemFilterType.ConsumableCategory && mItem is Consumable)
		{
			if(mOnClose != null)
			{
				mOnClose(true);
			}

			Consumable consumable = (Consumable)mItem;
			consumable.ApplyConsumable();
		}
		else if(ZoneManager.Instance.currentZone != null)
		{
			if(mOnClose != null)
			{
				mOnClose(true);
			}

			ZoneManager.Instance.TravelToHomeYard(true, null);
		}
	}
	
	bool mCrownHeader = false;
	bool mLevelUp = false;
	GSFQuestAwardElement mAward = null;
	string mCollectionName = string.Empty;
	EventDelegate mButtonsHandler = null;
	ItemBase mItem = null;
	OnClose mOnClose = null;
}
