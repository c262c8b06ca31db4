using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Clothing that can be dragged onto slot windows, the mannequin or the player, and back into the
/// inventory.
/// </summary>
public class Clothing : ItemBehaviour
{	
	public Clothing(ItemBase item) : base (item)
	{
		categories.Add(ItemType.Clothing);
	}
	
	public void ReturnToInventoryList()
	{
		/// add back to inventory
		InventoryManager.Instance.AddToInventoryList(this);
		USPopulateInventoryGrid.Instance.RepopulateGrid();
	}
	
	#region Item Drop/Drag Behaviour
	public override bool OnItemDropOutside(UIWidget widget)
	{
		bool result = false;
		
		bool baseResult = base.OnItemDropOutside(widget);
		
		// The shop check comes after the base drop handler, so base behaviour still runs when the
		// shop is open.
		if(USWorldShopManager.Instance.worldShopOpen) //clothes can't be worn in shop
		{
			return false;
		}
		if(TradingManager.Instance.uiOpen) //clothes can't be worn in trading menu UI
		{
			return baseResult;
		}
		
		Vector2 mousePos = Mouse.Instance.position / UIManager.Instance.resolutionScale;
		
		bool wasDroppedOnSlotWindow = false;
		
		//iterate through slot windows and note which slot window the clothing was dropped on
		foreach(KeyValuePair<ItemType, USSlotWindow> kvp in USSlotWindow.slotWindows)
		{
			//check if any slot windows are under the mouse
			if( kvp.Value.owner.region.Contains(mousePos))
			{				
				OnDroppedOnSlotWindow(kvp.Value, kvp.Value.key);
				wasDroppedOnSlotWindow = true;
				result = true;
			}
		}
		
		if(!wasDroppedOnSlotWindow)
		{	
			AvatarAssets avatarAsset = AvatarManager.Instance.GetCurrentAvatarAsset();
	
			//wasn't dropped on a slot, should we attach it to the player or mannequin?
			GameObject uniOrPlayer = Mouse.Instance.gameObjectUnderMouse;
			
			// A null hit while on the DressZing menu counts as a mannequin drop, because the mouse
			// ray does not reach the mannequin there.
			if(uniOrPlayer == null && (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.DressZing))
			{
				//attach to the uni mannequin (mouse isn't ray casting)
				OnDroppedOnMannequin();
				result = true;
			}
			
			//NOTE: it's possible the ray cast could hit an unassigned object
			
			if(uniOrPlayer != null && avatarAsset != null)
			{
				if(uniOrPlayer == avatarAsset.avatarGameObj && (HUDManager.Instance.GetCurrentMenu() == HUDManager.MenuState.DressZing))
				{
					//attach to the uni mannequin (mouse is ray casting to mannequin)
					OnDroppedOnMannequin();
					result = true;
				}
				else if(uniOrPlayer == PlayerController.Instance.gameObject)
				{
					//attempt attaching it to the player's uni
					OnDroppedOnPlayer(uniOrPlayer);
					result = true;
				}
			}
		}
		
		//dehighlight all clothing windows
		if(playerItem.item.acceptableSlotIds != null)
		foreach(GSFOID key in playerItem.item.acceptableSlotIds)
		{
			if(DressAvatarManager.Instance.SlotKeys.ContainsKey(key))
			{
				ItemType itemKey = DressAvatarManager.Instance.SlotKeys[key];
				
				if(USSlotWindow.slotWindows.ContainsKey(itemKey))
				{							
					//indicator tells the user an item is attached
					USSlotWindow slotWindow = (USSlotWindow.slotWindows[itemKey]);
					UIPicture indicator = slotWindow.owner.FindWidget("DressedClothingIcon") as UIPicture;
					if(indicator != null)
					{
						indicator.visible = true;
 					}
					
					slotWindow.DehighlightWindow();
				}
			}
		}

		return result;
	}
	
	public override void OnItemDropInside (UIWidget widget, bool fromOutside)
	{
		base.OnItemDropInside (widget, fromOutside);
		
		if(USWorldShopManager.Instance.worldShopOpen) //clothes can't be worn in shop
		{
			return;
		}
		
		// Unwearing clears the flag, detaches the icon, returns the item to the inventory and then
		// clears the slot and the dressed model.
		if(isWorn)
		{
			//remove from current windoe
			isWorn = false;

			if(slotWindow != null)
			{
				//need to remove icon off of slot window
				USSlotWindow window = slotWindow.GetScript<USSlotWindow>();
				
				//player might be leaving the mission complete window where we don't track worn clothes
				if(window == null)
				{
					// Returning here leaves the item unworn without returning it to the inventory.
					return;
				}
				
				slotWindow.GetScript<USSlotWindow>().DetachIcon();
			}
			 
			ReturnToInventoryList();
			// This runs even when slotWindow was null above; then the first acceptable slot is used,
			// as when dressing the player directly.
			GSFOID wornSlotId = slotWindow != null ? slotWindow.GetScript<USSlotWindow>().SlotId : playerItem.item.acceptableSlotIds[0];
			DressAvatarManager.Instance.CurrentAttire.SetClothing(wornSlotId, null);

			ItemType clothingKey = DressAvatarManager.Instance.SlotKeys[wornSlotId];

			AvatarAssets avatarAssets = AvatarManager.Instance.GetCurrentAvatarAsset();
			if(avatarAssets != null)
			{
				DressAvatarManager.Instance.RemoveDressedItem(clothingKey, avatarAssets.avatarGameObj);
			}
			
			//do we need to change the manneqin window's icon?
			ChangeManneqinIcon();
		}
		
		//dehighlight all clothing windows
		if(mItem.playerItem.item.acceptableSlotIds != null)
		foreach(GSFOID key in mItem.playerItem.item.acceptableSlotIds)
		{
			if(DressAvatarManager.Instance.SlotKeys.ContainsKey(key))
			{
				ItemType itemKey = DressAvatarManager.Instance.SlotKeys[key];
				
				if(USSlotWindow.slotWindows.ContainsKey(itemKey))
				{							
					//indicator tells the user an item is attached
					USSlotWindow slotWindow = (USSlotWindow.slotWindows[itemKey]);
					UIPicture indicator = slotWindow.owner.FindWidget("DressedClothingIcon") as UIPicture;
					if(indicator != null)
					{
						indicator.visible = true;
 					}
					
					slotWindow.DehighlightWindow();
				}
			}
		}
	}
	
	public override void OnItemDraggingOutside (UIWidget widget)
	{
		base.OnItemDraggingOutside (widget);
		
		if(USWorldShopManager.Instance.worldShopOpen) //clothes can't be worn in shop
		{
			return;
		}
		
		//unhighlight currently highlighted, if any
		UIHighlight highlight = widget.FindWidget("Item Highlight") as UIHighlight;
		if(highlight != null)
		{
			highlight.alpha = 0.0f;
		}
		
		// Items with no slot data get no slot highlighting.
		if(mItem.playerItem.item == null || mItem.playerItem.item.acceptableSlotIds == null)
		{
			return;
		}
		
		//highlight possible clothing windows on drag
		foreach(GSFOID key in mItem.playerItem.item.acceptableSlotIds)
		{
			if(DressAvatarManager.Instance.SlotKeys.ContainsKey(key))
			{
				ItemType itemKey = DressAvatarManager.Instance.SlotKeys[key];
	
				if(USSlotWindow.slotWindows.ContainsKey(itemKey))
				{
					//indicator tells the user an item is attached
					USSlotWindow slotWindow = (USSlotWindow.slotWindows[itemKey]);
					UIPicture indicator = slotWindow.owner.FindWidget("DressedClothingIcon") as UIPicture;
					// Windows with a worn indicator hide it and use the alternate highlight.
					if(indicator != null)
					{
						indicator.visible = false;
						slotWindow.HighlightWindow(true);
					}
					else
					{					
						slotWindow.HighlightWindow();
					}
				}
			}
		}
	}
	#endregion
	#region Drop Behaviour
	private void OnDroppedOnSlotWindow(USSlotWindow window, ItemType key)
	{
		//we've dropped on a slot window, let's see if we can attach it to an avatar
		if(playerItem.item.acceptableSlotIds != null && playerItem.item.acceptableSlotIds.Contains(window.SlotId))
		{
			//once the player is so aggravated by that annoying indicator above the player's head, that they refuse to buy clothing items
			//then you know what... we won't let him dress up
			if(DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets.gsfPlayerAvatar.avatar.maxOutfits < 1)
			{
				return;
			}
			
			SoundManager.Instance.PlayMapped("ClothesOn:onMouseClick", SoundManager.VolumeSource.Sounds, null);

			//let's attach it to the avatar!
			GSFOID slotId;
			// The key is mapped back to a slot OID; when there is none, nothing is worn and an
			// error is logged.
			if(DressAvatarManager.Instance.SlotOIDs.TryGetValue(key, out slotId))
			{
				DressAvatarManager.Instance.CurrentAttire.SetClothing(slotId, playerItem);
	
				window.AttachIcon(icon, this, true);
			
				isWorn = true;
			}
			else
			{
				Debug.LogError("No OID for " + key + " slot.");
				return;
			}
			
			if(mItem.playerItem.prefab != null)
			{
				// The outfit data and icon are updated first; the 3D model is applied later in
				// TryDropOnWindowAgain when the prefab has loaded.
				DownloadManager.LoadAsset (mItem.playerItem.prefab, TryDropOnWindowAgain, typeof(GameObject), null, true, false);
			}
			

			ChangeManneqinIcon();
		}
	}
	public void OnDroppedOnPlayer(GameObject player)
	{
		if(mItem.playerItem.prefab != null)
		{
			DownloadManager.LoadAsset (mItem.playerItem.prefab, delegate(string path, object gameObj, object param) {	
				if(gameObj != null)
				{
					// Only the first acceptable slot is used when dressing the player directly.
					if(playerItem.item.acceptableSlotIds.Count > 0)
					{
						GSFOID slotId = playerItem.item.acceptableSlotIds[0];
						
						SoundManager.Instance.PlayMapped("ClothesOn:onMouseClick", SoundManager.VolumeSource.Sounds, null);
						
						DressAvatarManager.Instance.CurrentAttire.SetClothing(slotId, playerItem);
						
						isWorn = true;
					}
					else
					{
						Debug.LogError("Clothing is not associated to any slots.");
						return;
					}
					
					placeableObject = gameObj as GameObject;
					
					//dress Uni in clothing item
					DressAvatarManager.Instance.DressUpItem(placeableObject, player);
					
					int currentAvatar = AvatarManager.Instance.FindGSFPlayerAvatarIndex(ClientManager.Instance.player.activePlayerAvatar.oid);
					
					// Requests only the current avatar, as the same index is the start and end of
					// the range, so avatarsLoaded[0] is that avatar.
					AvatarManager.Instance.GetAvatarAssetsInRange(delegate(List<AvatarAssets> avatarsLoaded, object param2){
					
						// The item leaves the inventory only after the avatar assets have loaded.
						InventoryManager.Instance.RemoveItem(this);
						USPopulateInventoryGrid.Instance.RepopulateGrid();
						
						new QuickDress(avatarsLoaded[0], this);
	                    
						DressAvatarManager.Instance.DressUpItem(placeableObject, avatarsLoaded[0].avatarGameObj);
	                    
						avatarsLoaded[0].PortraitUpdateNeeded();
					}, currentAvatar, currentAvatar);	
				}
			}, typeof(GameObject), null, true, false);
		}
	}
	private void OnDroppedOnMannequin()
	{
		if(mItem.playerItem.prefab != null)
		{
			//once the player is so aggravated by that annoying indicator above the player's head, that they refuse to buy clothing items
			//then you know what... we won't let him dress up
			if(DressAvatarManager.Instance.AvatarSwitcher.currAvatarAssets.gsfPlayerAvatar.avatar.maxOutfits < 1)
			{
				return;
			}
			
			DownloadManager.LoadAsset (mItem.playerItem.prefab, TryDropOnMannequinAgain,
				typeof(GameObject), null, true, false);
		}
	}
	
	private void TryDropOnWindowAgain(string path, object gameObj, object param)
	{
		AvatarAssets avatarAssets = AvatarManager.Instance.GetCurrentAvatarAsset();
		
		if(avatarAssets != null)
		{
			// The loaded prefab replaces placeableObject, and the model goes on the current avatar
			// only if there is one.
			placeableObject = gameObj as GameObject;
			DressAvatarManager.Instance.DressUpItem(placeableObject, avatarAssets.avatarGameObj);
		}
	}
	
	private void TryDropOnMannequinAgain(string path, object gameObj, object param)
	{
		// A failed load gives a null gameObj and leaves the item unworn.
		if(gameObj != null)
		{
			if(playerItem.item.acceptableSlotIds.Count > 0)	//should really only be 1
			{
				GSFOID slotId = playerItem.item.acceptableSlotIds[0];
				
				SoundManager.Instance.PlayMapped("ClothesOn:onMouseClick", SoundManager.VolumeSource.Sounds, null);
				
				DressAvatarManager.Instance.CurrentAttire.SetClothing(slotId, playerItem);

				//update uni window
				ItemType key;
	            USSlotWindow window;
	            if (DressAvatarManager.Instance.SlotKeys.TryGetValue(slotId, out key) && USSlotWindow.slotWindows.TryGetValue(key, out window))
	            {
	                window.AttachIcon(icon, this, true);
	            }

				isWorn = true;
			}
			else
			{
				Debug.LogError("Clothing is not associated to any slots.");
				return;
			}
			
			AvatarAssets avatarAssets = AvatarManager.Instance.GetCurrentAvatarAsset();
			
			if(avatarAssets != null)
			{
				placeableObject = gameObj as GameObject;
				DressAvatarManager.Instance.DressUpItem(placeableObject, avatarAssets.avatarGameObj);
			}
			
			ChangeManneqinIcon();
		}
	}
	
	private void ChangeManneqinIcon()
	{
		//only show the little icon if an item is being worn.  if all items have been taken off then don't show the icon
		int currentIndex = DressAvatarManager.Instance.AvatarSwitcher.CurrentAvatar;
		
		AvatarAssets cur = DressAvatarManager.Instance.AvatarSwitcher.Avatars[currentIndex];
		int curOutfitNo = cur.gsfPlayerAvatar.outfitNo;

		// The outfit button marks that something is worn only while the current avatar wears at
		// least one item.
		if(cur.currentlyWorn.GetClothes().Count > 0)
		{
			USRefreshOutfitBtns.SetOutfitBtnState(curOutfitNo, true, true);
		}
		else
		{
			USRefreshOutfitBtns.SetOutfitBtnState(curOutfitNo, true, false);
		}
	}
	#endregion
}
