/*
 * Lets a player use a consumable inventory item through a chain of asynchronous callbacks. A click
 * or an outside drop starts ApplyConsumable, which downloads the item's text data. The parsed
 * name, description and flags decide whether an icon and the use layout are loaded and shown. The
 * layout's use button, or the QA shortcut, leads to a check of the player's attached items, then
 * an optional confirmation to cancel a conflicting one, and then an attach request whose result is
 * applied by item type. The parsed text, the flags and the conflicting item's ids live in fields
 * shared by these callbacks, so each step relies on the earlier ones having run.
 */
using System.Collections.Generic;

using UnityEngine;

public class Consumable : ItemBehaviour
{
	private const string cConsumablesUseLayout = "UI/Layouts/Supersnack_Layout.txt";

	private string mItemName = string.Empty;
	private string mItemDescription = string.Empty;
	private bool mApplied = false; // stop currently attaching consumable
	private bool mQAItem = false;
	private bool mtransferable = false;
	/// <summary>
	/// Set together with mPreviousPlayerItemId by CheckConsumablesHandler, and read only after the
	/// user agrees to replace the conflicting item.
	/// </summary>
	private GSFOID mPreviousItemId;
	private GSFOID mPreviousPlayerItemId; // for removing consumable
	private ItemType mType = ItemType.Invalid;
	/// <summary>
	/// Kept so the registration can be removed before a new one is made and when the dialog closes;
	/// it is null when nothing is registered.
	/// </summary>
	private EventDelegate mUseClicked;

	/// <summary>
	/// The type is kept for UseConsumableHandler, which acts only on ConsumableVanity and
	/// ConsumableAbility, and is also added to the behaviour's categories.
	/// </summary>
	public Consumable(ItemBase item, ItemType type) : base(item)
	{
		mType = type;

		categories.Add(type);
	}

	public override void OnInventoryClick(UIWidget widget)
	{
		// The base handler always runs first; the use flow is then skipped while the world shop or
		// the trading window is open.
		base.OnInventoryClick(widget);

		//Make sure the World Shop was not opened while attempting to use a consumable
		if(!USWorldShopManager.Instance.worldShopOpen && !TradingManager.Instance.uiOpen)
		{
			ApplyConsumable();
		}
	}

	/// <summary>
	/// Returns true when the use flow was started, the base result while a trade window is open,
	/// and false when only the world shop is open.
	/// </summary>
	public override bool OnItemDropOutside(UIWidget widget)
	{
		bool parentResponse = base.OnItemDropOutside(widget);

		//Make sure the World Shop was not opened while attempting to use a consumable
		if(!USWorldShopManager.Instance.worldShopOpen && !TradingManager.Instance.uiOpen)
		{
			ApplyConsumable();
			return true;
		}
		else if(TradingManager.Instance.uiOpen)
		{
			return parentResponse;
		}
		else
		{
			return false;
		}
	}

	public void ApplyConsumable()
	{
		// A download started by an earlier call is still pending, so repeated clicks are ignored
		// until a callback clears the flag.
		if(mApplied)
		{
			return;
		}

		if(!HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.WorldShop) &&
		   !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.NPCShop) &&
		   !HUDManager.Instance.IsMenuVisible(HUDManager.MenuState.HomeShop))
		{
			// A non-empty slot list is required because CheckConsumablesHandler later reads its
			// first entry without checking it.
			if(mItem.playerItem.item.isConsumable && mItem.playerItem.item.acceptableSlotIds.Count > 0)
			{
			    List<GSFAsset> list = null;
				if(mItem.playerItem.item.assetMap.TryGetValue("Text", out list) && list.Count > 0)
				{
					// The guard is set only when a download really starts, so it is not left on
					// when nothing is pending.
					mApplied = true;
					GSFAsset textAsset = list[0];
					DownloadManager.LoadAsset(textAsset.fullUrl, OnConsumableItemDataLoaded, typeof(TreeNode), null, false);
				}
				else
				{
					Debugger.LogError("Missing JSON data for consumable");
				}
			}
			else
			{
				MessageDialogManager.Instance.ClearQueue();
				string msg = "The item you selected cannot be consumed";
				MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, 
					string.Empty, msg);
			}
		}
	}

	private void OnConsumableItemDataLoaded(string path, object node, object param)
	{
		if(null != node && node is TreeNode && null != ((TreeNode)node).children) // cool, we at least have some data
		{
			// Unknown tags are ignored, and a repeated tag leaves the last value. Fields whose tag
			// is absent keep their previous values.
			foreach(TreeNode child in ((TreeNode)node).children)
			{
				if(child.TagIs("Name"))
				{
					mItemName = child.AsString();
				}
				else if(child.TagIs("Description"))
				{
					mItemDescription = child.AsString();
				}
				else if(child.TagIs("QAItem"))
				{
					mQAItem = child.AsBool();
				}
				else if(child.TagIs("Transferable"))
				{
					mtransferable = child.AsBool();
				}
			}
		}
		else
		{
			Debugger.LogError("Invalid JSON data for consumable");
		}

		// A transferable item stops here when the player already holds a transferable one. The
		// guard is cleared so the item can be tried again.
		if(mtransferable && ConsumableItemsManager.Instance.HasTransferableItem(ClientManager.Instance.player.oid)) 
		{
			mApplied = false;
			return;
		}

		// QA items skip the icon and layout and go straight to the attached-items check, as if the
		// use button had been pressed.
		if(mQAItem)
		{
			mApplied = false;
			OnDialogueButtonClicked("True");
		}
		else
		{ 
			// load the icon if it isn't available yet
			if(null == icon)
			{
				DownloadManager.LoadAsset(mItem.playerItem.icon.fullUrl, OnIconLoaded, typeof(Texture2D), null);
			}
			else
			{ 
				//we have the json data and the icon value, load the layout now.
				DownloadManager.LoadAsset(cConsumablesUseLayout, OnConsumablesUseLayoutLoaded, typeof(TreeNode), null, false);
			}
		}
	}

	private void OnIconLoaded(string path, object texture, object param)
	{
		// On bad texture data the layout still loads, with icon left as it was.
		if(null != texture && texture is Texture2D)
		{
			icon = (Texture2D)texture;
		}
		else
		{
			Debugger.LogError("Invalid texture data for consumable");
		}

		//load the layout now.
		DownloadManager.LoadAsset(cConsumablesUseLayout, OnConsumablesUseLayoutLoaded, typeof(TreeNode), null, false);
	}

	private void OnConsumablesUseLayoutLoaded(string path, object node, object param)
	{
        RewardSequenceAsyncManager.Instance.StopSequence();
    	
		// The frame is found by widget name, the same name OnDialogueButtonClicked uses to remove
		// it.
		UIManager.Instance.SerializeFrom((TreeNode)node);
		UIFrame useFrame = UIManager.Instance.root.FindWidget("root uiwidget Supersnack_Layout") as UIFrame;
		UIManager.Instance.InsertFrontFrameAt(useFrame, 0);
		HUDManager.Instance.ToggleUseConsumables(true);
		EventReceiver.TriggerEvent("ShowUseButtons", true);

		USPausePlayer.PausePlayer();

		int duration = mItem.playerItem.item.decayDuration;
		// Splits the decay duration into two zero-padded parts, so 125 gives "02:05" and 59 gives
		// "00:59"; a quotient of 100 or more prints with three digits.
		string durationText = (duration / 60).ToString("D2") + ":" + (duration % 60).ToString("D2");

		EventReceiver.TriggerEvent("ConsumableItemDuration", durationText);
		EventReceiver.TriggerEvent("ConsumableItemImage", icon);
		EventReceiver.TriggerEvent("ConsumableItemName", mItemName);
		EventReceiver.TriggerEvent("ConsumableItemDescription", mItemDescription);

		// Removing the old delegate first keeps a single callback on the use button, so a second
		// showing of the layout does not make one click run OnDialogueButtonClicked twice.
		if(mUseClicked != null)
		{
			EventReceiver.UnregisterEvent(mUseClicked);
		}
		mUseClicked = new EventDelegate();
        mUseClicked.eventName = "UseConsumableItem: Click";
        mUseClicked.callback = OnDialogueButtonClicked;        
        EventReceiver.RegisterEvent(mUseClicked);

		// The flow now waits on the user, so the download guard is released.
		mApplied = false;
	}

	/// <summary>
	/// Called with the button's event parameter, or with "True" from the QA path. It always closes
	/// the dialog and drops the callback. Only a parameter equal to "True" goes on to the conflict
	/// check.
	/// </summary>
	private void OnDialogueButtonClicked(object param)
	{
		HUDManager.Instance.ToggleUseConsumables(false);
		UIFrame useFrame = UIManager.Instance.root.FindWidget("root uiwidget Supersnack_Layout") as UIFrame;
		UIManager.Instance.RemoveFrontFrame(useFrame);

        if (mUseClicked != null)
        {
            EventReceiver.UnregisterEvent(mUseClicked);
            mUseClicked = null;
        }

		if((string) param == "True")
		{
			// check to see if the incoming consumable replaces any currently attached
			InventoryManager.Instance.GetAttachedInventoryItems(CheckConsumablesHandler, null);
		}
	}

	private void CheckConsumablesHandler(List<GSFPlayerItem> items, object callData)
	{
		bool conflicts = false;

		if(null != items)
		{
			// Only the first accepted slot of each item is compared. Items without slots are
			// skipped, and the first match is the one recorded for cancelling.
			for(int i=0; i<items.Count; ++i)
			{
				if(items[i].item.acceptableSlotIds.Count > 0 && 
				   items[i].item.acceptableSlotIds[0] == mItem.playerItem.item.acceptableSlotIds[0])
				{
					conflicts = true;
					mPreviousItemId = items[i].item.oid;
					mPreviousPlayerItemId = items[i].oid;
					break;
				}
			}
		}

		if(conflicts)
		{
			MessageDialogManager.Instance.ClearQueue();
			string msg = "This " + mItemName + " will cancel the Super Snack you are enjoying right now. Do you still want to use it?";
			ConfirmMessage message = MessageDialogManager.Instance.Create(
				MessageDialogManager.MessageType.Confirmation, string.Empty, msg) as ConfirmMessage;
			// Yes starts cancelling the recorded item; No is given no callback.
			message.ConfigureConfirmButton(RemoveConsumable, "Yes");
			message.ConfigureCancelButton(null, "No");
		}
		else
		{
			UseConsumable();
		}
	}

	private void RemoveConsumable()
	{
		InventoryManager.Instance.CancelConsumableItem(mPreviousPlayerItemId, mPreviousItemId, RemoveConsumableHandler);
	}

	private void RemoveConsumableHandler(bool success)
	{
		// The new item is attached only after the cancel succeeds and the old item has been
		// removed locally.
		if(success)
		{
			ConsumableItemsManager.Instance.RemoveItem(mPreviousPlayerItemId);
			UseConsumable();
		}
		else
		{
			MessageDialogManager.Instance.ClearQueue();
			string msg = "Cannot switch to " + mItemName + " at this time";
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, 
				string.Empty, msg);
		}
	}

	private void UseConsumable()
	{
		// if it's not transferable or 
		// if the user does not have the transferable then attach the recently purchased item
		if(!mtransferable || !ConsumableItemsManager.Instance.HasTransferableItem(ClientManager.Instance.player.oid)) 
		{
			// Transferable ownership is checked again because this runs after dialogs and
			// asynchronous steps. When the player holds a transferable item, nothing is attached
			// and no message is shown.
			InventoryManager.Instance.AttachInventoryItem(mItem.playerItem.oid, UseConsumableHandler);
		}
	}

	private void UseConsumableHandler(bool success)
	{
		if(success)
		{
            // Both handled types drop the local entry for this item and attach its prefab to the
            // player. The ability type passes true for disablePrefabComponents when
            // activePlayerState is set, and then applies the ability.
            switch (mType)
            {
                case ItemType.ConsumableVanity:
                    ConsumableItemsManager.Instance.RemoveItem(mItem.playerItem.oid);
                    ConsumableItemsManager.Instance.AttachToPlayer(mItem.playerItem, mItem.playerItem.prefab.fullUrl, ClientManager.Instance.player.oid, false, true);
                    if (!mtransferable)
                    { // update ui if it's not transferable
                        ConsumableItemsManager.Instance.UpdateUI();                      
                    }
                    ItemDeliveryParticleEffects.Instance.NotifyIfNeeded();
                    break;

                case ItemType.ConsumableAbility:
                    ConsumableItemsManager.Instance.RemoveItem(mItem.playerItem.oid);
                    bool disablePrefabComponents = ConsumableItemsManager.Instance.activePlayerState != null;
                    ConsumableItemsManager.Instance.AttachToPlayer(mItem.playerItem, mItem.playerItem.prefab.fullUrl, ClientManager.Instance.player.oid, disablePrefabComponents, true);
                    ConsumableItemsManager.Instance.ApplyAbilityToPlayer(mItem.playerItem);                 	                   
                    if (!mtransferable)
                    { // update ui if it's not transferable
                        ConsumableItemsManager.Instance.UpdateUI();                     
                    }
                    ItemDeliveryParticleEffects.Instance.NotifyIfNeeded();
                    break;

                default:
                    // Other types only log an error, even though the attach request succeeded.
                    Debugger.LogError("Invalid consumable type: " + mType);
                    break;
            }  		
		}
		else
		{
			MessageDialogManager.Instance.ClearQueue();
			string msg = "Cannot use " + mItemName + " at this time";
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Warning, 
				string.Empty, msg);
		}
	}
}
