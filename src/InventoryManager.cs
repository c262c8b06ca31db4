/*
 * Keeps the client-side inventory. Player items from the server become ItemBase objects in a
 * master list, are grouped into display stacks and are filtered by category for the inventory
 * grid; server calls also move, consume, attach, detach and award items. A load runs GetInventory,
 * then MazeManager, then GetInventoryObjects, then GetInventoryObjectsResponseHandler, which
 * rebuilds the stacks, sorts them, runs FilterInventory and sends the "InventoryObjectEvent"
 * notification. Most state is static and shared, and every category lookup searches the server
 * category tree in itemCategories. That tree must therefore be loaded through GetItemCategories
 * before items are built or filtered. Award lookups are serialized through a queue, while the
 * attach, detach, cancel and avatar-item calls each keep a single stored callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;




public class InventoryManager : BaseCommunicationManager
{
    /// <summary>
    /// Receives the filtered stacks: each inner list holds the instances of one catalog item that
    /// the grid shows as one entry.
    /// </summary>
    public delegate void InventoryCallback(List<List<ItemBase>> itemLists);
    /// <summary>
    /// GetItemByIdResponseHandler passes the stored GSFPlayerItem as the single extra parameter
    /// when the request carried one, and no extra parameter otherwise.
    /// </summary>
    public delegate void ItemCallback(GSFItem item, params object[] parameters);
    public delegate void AwardCallback(GSFPlayerItem playerItem, object callData);
    /// <summary>
    /// Holds the arguments of an ItemAwarded call that arrived while another award lookup was still
    /// waiting on the server; ProcessNextAward replays these in arrival order.
    /// </summary>
    private struct AwardData
    {
        public GSFOID mPlayerItemId;
        public GSFOID mItemId;
        public AwardCallback mAwardCallback;
        public object mAwardCallData;
    }

    #region Singleton
    /// <summary>
    /// The static server handlers reach instance fields and BuildGSFItem through this instance;
    /// most inventory state below is static, so every instance shares it anyway.
    /// </summary>
    public static readonly InventoryManager Instance = new InventoryManager();

    #endregion

    /// <summary>
    /// A one-shot callback: GetInventory stores it, and the next FilterInventory that finds its
    /// target category invokes and clears it. A second GetInventory before that replaces the first
    /// callback, which is then never called.
    /// </summary>
    private static InventoryCallback currentCallback = null;
    
    /// <summary>
    /// Looked up by widget name on every access; nothing is cached.
    /// </summary>
    public static UIWidget InventoryFrame
    {
        get
        {
            return UIManager.Instance.root.FindWidget("DocMid");
        }
    }
    
    public static UIWidget InventoryDock
    {
        get
        {
            return UIManager.Instance.root.FindWidget("Dock");
        }
    }
    
	private bool mIsInventoryLoaded = false;
    /// <summary>
    /// Starts true so the first GetInventory goes to the server; a load or a cached filter sets it
    /// false again, and the public setter lets other code force the next GetInventory to refetch.
    /// </summary>
    private bool mIsInventoryListDirty = true;
    /// <summary>
    /// Award calls waiting for the outstanding server lookup to finish; drained by
    /// ProcessNextAward.
    /// </summary>
    private Queue<AwardData> mPendingAwards = new Queue<AwardData>();
    
    public bool isInventoryListDirty
    {
    	get { return mIsInventoryListDirty; }
    	set { mIsInventoryListDirty = value; }
    }
    
    /// <summary>
    /// The server category tree, where each category names its parent through parentId. Filtering,
    /// type resolution and hierarchy checks all search this list linearly.
    /// GetItemCategoriesResponseHandler replaces the list object instead of filling it.
    /// </summary>
    static private List<GSFItemCategory> itemCategories = new List<GSFItemCategory>();
    /// <summary>
    /// Invalid means no filter has been chosen yet; the two-argument GetInventory then falls back
    /// to AvatarItem.
    /// </summary>
    static private ItemFilterType mCurrentFilterCategory = ItemFilterType.Invalid;
    /// <summary>
    /// Turns a plain InventoryItem into its typed form, one ItemCategory at a time, in
    /// BuildGSFItem.
    /// </summary>
    static private Factory factory = new Factory();

    /// <summary>
    /// A one-shot flag read by FilterInventory only when no currentCallback is pending; if a
    /// callback is pending, the flag stays set for a later filter.
    /// </summary>
    public static bool UpdateInventoryGridOnNextFilter = false;

    /// <summary>
    /// Live display stacks. Each inner list holds player items sharing one catalog item oid, except
    /// items marked notStackableDisplay, which get a stack each. AddItem keeps the outer list
    /// ordered by ItemTypeSort. Filters, notifications and GetCurrentInventory hand out these same
    /// inner list objects, not copies.
    /// </summary>
    private static readonly List<List<ItemBase>> mStackingItems = new List<List<ItemBase>>();

    static public ItemFilterType currentFilterCategory
    {
        get
        {
            return mCurrentFilterCategory;
        }
    }

    /// <summary>
    /// Keyed by player-item (instance) oid, this holds every ItemBase built, including maze pieces
    /// that never enter the stacks. It survives inventory refreshes and is emptied only by CleanUp.
    /// </summary>
    static Dictionary<GSFOID, ItemBase> mMasterItemList = new Dictionary<GSFOID, ItemBase>();
    /// <summary>
    /// Filled as a side effect of BuildGSFItem when the factory yields a House or Aquarium; the
    /// first object registered for an oid is kept.
    /// </summary>
    static Dictionary<GSFOID, House> mHousesList = new Dictionary<GSFOID, House>();
    static Dictionary<GSFOID, Aquarium> mAquariumList = new Dictionary<GSFOID, Aquarium>();
    
    /// <summary>
    /// Arguments of the award lookup currently waiting on the server. A non-null mAwardCallback
    /// marks that lookup as outstanding; the response and error handlers clear it, while the two
    /// oids are left in place.
    /// </summary>
    private GSFOID mAwardOid;
    private GSFOID mAwardInstanceOid; 
    private AwardCallback mAwardCallback;
    private object mAwardCallData;
    /// <summary>
    /// Single slots: a second attach, detach or cancel started before the first answer arrives
    /// overwrites the stored callback, so both answers reach the newer one.
    /// </summary>
    private AttachItemCallback mAttachItemCallback;
    private AttachItemCallback mDetachItemCallback;
    private AttachItemCallback mCancelItemCallback;
    /// <summary>
    /// Shared by both GetAttachedInventoryItems overloads, so the answer goes to whichever caller
    /// stored its callback last.
    /// </summary>
    private AttachedItemsCallback mAttachedItemsCallback;
    private object mAttachedItemsCallData;
    
    public GSFOID activeMountable;
    
    public delegate void AttachItemCallback(bool success);
    public delegate void AttachedItemsCallback(List<GSFPlayerItem> itemList, object callData);
    
    /// <summary>
    /// Resets the shared static state and the load flags. Inner stacks are cleared before the outer
    /// list, so any stack already handed to callers or to the grid, being the same object, is
    /// emptied too. mPendingAwards and the award, attach, detach and avatar-item callback fields
    /// are left as they are.
    /// </summary>
    public void CleanUp()
    {
        itemCategories.Clear();
        currentCallback = null;
        mCurrentFilterCategory = ItemFilterType.Invalid;
        mIsInventoryLoaded = false;
        mIsInventoryListDirty = true;
        UpdateInventoryGridOnNextFilter = false;
        foreach (List<ItemBase> list in mStackingItems)
        {
            list.Clear();
        }
        mStackingItems.Clear();
        mMasterItemList.Clear();
        mHousesList.Clear();
        mAquariumList.Clear();
        activeMountable = null;
    }
    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    //-- Public custom methods ---------------------------------------------
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------
    // GetInventory
    // will retrieve new inventory and return it immediatly if available
    // if inventory isn't dirty. else it will send out a web request and 
    // then start a filter process on all items
    //--------------------------------------------------------------------------
    public bool GetInventory(InventoryCallback callback, bool isDirty = false)
    {
		// Before any filter has been chosen the AvatarItem filter is used; afterwards the last
		// filter chosen is reused.
		if (mCurrentFilterCategory == ItemFilterType.Invalid)
		{
			return GetInventory(callback, ItemFilterType.AvatarItem, isDirty);
		}
		else
		{
			return GetInventory(callback, mCurrentFilterCategory, isDirty);
		}
    }

    //--------------------------------------------------------------------------
    // GetItemTypeByID
    //--------------------------------------------------------------------------
    public static ItemCategory GetItemTypeByID(GSFOID categoryId)
    {
        // Resolves the enum type by walking up the category tree; see GetItemType.
        return GetItemType(categoryId);
    }

    //--------------------------------------------------------------------------
    // GetCurrentInventory()
    //--------------------------------------------------------------------------
    public List<List<ItemBase>> GetCurrentInventory()
    {
        // Returns the live list, so changes the caller makes alter the inventory itself, and later
        // AddItem and RemoveItem calls show through to the caller.
        return mStackingItems;
    }
    
    //--------------------------------------------------------------------------
    // GetInventory
    // will retrieve new inventory and return it immediatly if available
    // if inventory isn't dirty. else it will send out a web request and 
    // then start a filter process on all items
    //--------------------------------------------------------------------------
    public bool GetInventory(InventoryCallback callback, ItemFilterType filterCategory, bool isDirty = false)
    {
        // A null callback returns false without storing the filter or starting a request.
        if(callback == null)
        {
            return false;
        }
        
        // The filter is stored before any request, so the filter applied when the response arrives
        // is whichever one is current then; a later GetInventory call in between changes it.
        currentCallback = callback;
		mCurrentFilterCategory = filterCategory;
        if (mIsInventoryListDirty || isDirty)
        {
			// The MazeManager call runs first and its answer goes to GetMazeObjCallback, which
			// then fetches every inventory object. GetInventoryObjectsResponseHandler later
			// rebuilds, filters and notifies, and this method returns true before any of that has
			// happened.
			MazeManager.Instance.BuildNotSavedObjects(new GSFSession.CallResponseHandler(GetMazeObjCallback));
        }
        else
        {
            // filter now
            FilterInventory();      
            
			// In the cached path the callback has already run inside FilterInventory, provided the
			// target category was found, and the flags and notification follow synchronously.
			mIsInventoryLoaded = true;
			mIsInventoryListDirty = false;
            
			NotificationService<List<List<ItemBase>>>.Notify("InventoryObjectEvent", mStackingItems);
        }

        return true;
    }
    
    /// <summary>
    /// Answers from the master list when an item with this catalog oid is already built; otherwise
    /// it asks the server. Only one server lookup runs at a time, and calls that arrive meanwhile
    /// are queued.
    /// </summary>
    public void ItemAwarded(GSFOID playerItemOid, GSFOID itemOid, AwardCallback callback, object callData = null)
    {
        // Check if item data is already available before contacting server
        GSFPlayerItem pItem = null;
        foreach (KeyValuePair<GSFOID, ItemBase> kvp in mMasterItemList)
        {
            // Matches on the catalog item oid, so the first built instance found wins. When
            // playerItemOid is given, that cached GSFPlayerItem's oid is overwritten in place,
            // while its key in mMasterItemList stays the old oid.
            if (kvp.Value.playerItem.item.oid == itemOid)
            {
                pItem = kvp.Value.playerItem;
                if (playerItemOid != null)
                {
                    pItem.oid = playerItemOid;
                }

                break;
            }
        }
        
        if (pItem != null)
        {
            if (callback != null)
            {
                // The cached path neither touches the queue nor waits for any outstanding lookup.
                callback.Invoke(pItem, callData);
            }
            
            return;   
        }
        
        // GetInventoryObjects() doesn't take kindly to repeated calls, so queue extraneous calls
        if (mAwardCallback == null)
        {
            // These four fields are read back by GetInventoryObjectsUpdateHandler or
            // ItemAwardedErrorHandlerInventory when the answer arrives.
            mAwardOid = itemOid;
            mAwardInstanceOid = playerItemOid;
            mAwardCallback = callback;
            mAwardCallData = callData;

            // With no instance oid the request names no player items, and the handler then matches
            // the returned items by catalog oid instead.
            List<GSFOID> instanceIds = null;
            if (playerItemOid != null)
            {
                instanceIds = new List<GSFOID>();
                instanceIds.Add(playerItemOid);
            }

            UserServiceCall(GSFUserMessageTypes.GET_INVENTORY_OBJECTS, new GSFGetInventoryObjectsSvc.GSFRequest(itemCategoryIDs: null,
                                                                         containerID: null,
                                                                         playerItemIDs: instanceIds),
                                 new GSFSession.CallResponseHandler(GetInventoryObjectsUpdateHandler), new GSFSession.CallErrorHandler(ItemAwardedErrorHandlerInventory));
        }
        else
        {
            // Replayed through ProcessNextAward once the outstanding lookup gets its response or
            // error.
            AwardData awardData = new AwardData();
            awardData.mPlayerItemId = playerItemOid;
            awardData.mItemId = itemOid;
            awardData.mAwardCallback = callback;
            awardData.mAwardCallData = callData;
            mPendingAwards.Enqueue(awardData);
        }
    }

    /// <summary>
    /// Picks the returned item by instance oid when one was requested, else by catalog oid. For
    /// example, with mAwardInstanceOid set, an item is chosen only if its own oid equals that
    /// value, even when its catalog oid matches mAwardOid.
    /// </summary>
    private void GetInventoryObjectsUpdateHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFPlayerItem pItem = null;
        GSFGetInventoryObjectsSvc.GSFResponse resp = (GSFGetInventoryObjectsSvc.GSFResponse)response.Body;
        foreach (GSFPlayerItem item in resp.playerItems)
        {
            if (item != null &&
                ((mAwardInstanceOid != null && item.oid == mAwardInstanceOid) ||
                 (mAwardInstanceOid == null && item.item.oid == mAwardOid)))
            {
                pItem = item;
                break;
            }

        }
        if (pItem == null)
        {
            Debugger.LogError("Award item " + mAwardOid + " (instance " + mAwardInstanceOid + ") not found among " + resp.playerItems.Count + " item(s) returned by server"); 
        }
        // The callback gets null when nothing matched. It is cleared before ProcessNextAward, so
        // the next queued award can start its own lookup.
        if (mAwardCallback != null)
        {
            mAwardCallback.Invoke(pItem, mAwardCallData);
            mAwardCallback = null;
        }
        
        ProcessNextAward();
    }
    
    /// <summary>
    /// Builds without marking the item as a maze piece.
    /// </summary>
    public ItemBase BuildGSFItem(GSFPlayerItem pItem, bool addToInventory = false)
    {
        return BuildGSFItem(pItem, addToInventory, false);
    }

    /// <summary>
    /// Returns null, registering nothing, when the item has no category list or IsValidItem rejects
    /// it. Otherwise the typed item is stored in mMasterItemList and, if asked, added to the
    /// stacks.
    /// </summary>
    public ItemBase BuildGSFItem(GSFPlayerItem pItem, bool addToInventory, bool isMazePiece)
    {
        if (pItem.item.itemCategories != null)
        {
            // A non-empty asset map from the server is cached by catalog oid. A missing or empty
            // one is replaced with the cached map for the same catalog oid, which may come from an
            // earlier load.
            if (pItem.item.assetMap != null && pItem.item.assetMap.Count > 0)
            {
                AssetCache.Instance.Add(pItem.item.oid, pItem.item.assetMap);
            }
            else
            {
                pItem.item.assetMap = AssetCache.Instance.Find(pItem.item.oid);
            }
            
            ItemBase newItem = new InventoryItem();

            newItem.playerItem = pItem;
         
            // Validation runs before any registration, so rejected items never reach the master
            // list or the stacks.
            if (!IsValidItem(newItem))
            {
                return null;   
            }

            // The local itemCategories shadows the static field. It gathers the ItemCategory
            // values of each distinct server category and of all its ancestors.
            List<GSFItemCategory> filteredCats = pItem.item.itemCategories.Distinct().ToList<GSFItemCategory>();
            List<ItemCategory> itemCategories = new List<ItemCategory>();

            foreach (GSFItemCategory category in filteredCats)
            {
                itemCategories = GetItemTypes(category.oid, itemCategories);
            }
            
            if (isMazePiece)
            {
                itemCategories.Add(ItemCategory.MazePiece);
            }
            
            // Distinct and Sort order the values by enum value, so the factory steps run in
            // ItemCategory declaration order, not in server order.
            itemCategories = itemCategories.Distinct().ToList<ItemCategory>();
            itemCategories.Sort();
            
            foreach (ItemCategory itemCategory in itemCategories)
            {
                // Each BuildItem step receives the previous result and may return a new object;
                // the object left after the last step is the one stored. Registration is checked
                // after every step, so an intermediate House or Aquarium is registered even if a
                // later step returns another object.
                newItem = factory.BuildItem(newItem, itemCategory);
                if(newItem is House && !mHousesList.ContainsKey(newItem.playerItem.oid))
                {
                    mHousesList.Add(newItem.playerItem.oid, (House) newItem);
                } 
                else if(newItem is Aquarium && !mAquariumList.ContainsKey(newItem.playerItem.oid))
                {
                    mAquariumList.Add(newItem.playerItem.oid, (Aquarium) newItem);
                }
            }
            
            // Rebuilding a known oid replaces its master entry, while the house and aquarium lists
            // keep their first object.
            if (!mMasterItemList.ContainsKey(newItem.playerItem.oid))
            {
                mMasterItemList.Add(newItem.playerItem.oid, newItem);
            }
            else
            {
                mMasterItemList[newItem.playerItem.oid] = newItem;
            }
            
            if (addToInventory)
            {
                AddItem(newItem);
            }

            return newItem;
        }

        return null;
    }
    
    /// <summary>
    /// Returns null for a null oid or an unknown oid, so callers must check the result.
    /// </summary>
    public ItemBase GetItemById(GSFOID playerItemId)
    {
        if (playerItemId == null)
        {
            return null;
        }
        else if (mMasterItemList.ContainsKey(playerItemId))
        {
            return mMasterItemList[playerItemId];
        }
        else
        {
            return null;
        }
    }
    
  
    
    public House GetHouseById(GSFOID playerItemId)
    {
        if(playerItemId != null && mHousesList.ContainsKey(playerItemId))
        {
            return mHousesList[playerItemId];
        }
        else
        {
            return null;
        }
    }
    
    /// <summary>
    /// Collects enum categories the same way BuildGSFItem does, but without Distinct or Sort, so
    /// the list stays in walk order: each server category, then its ancestors. A null item or a
    /// null category list yields Invalid.
    /// </summary>
    public ItemFilterType GetItemFilterType(ItemBase item)
    {
        List<ItemCategory> categories = new List<ItemCategory>();

		if (item != null && item.playerItem != null && item.playerItem.item != null && item.playerItem.item.itemCategories != null)
		{
			IEnumerable<GSFItemCategory> filteredCats = item.playerItem.item.itemCategories.Distinct();
			foreach (GSFItemCategory category in filteredCats)
			{
				categories = GetItemTypes(category.oid, categories);
			}
		}
        

        // A House anywhere in the chain takes precedence over every other match.
        if (categories.Contains(ItemCategory.House))
        {
            return ItemFilterType.HouseCategory;
        }
        
        // The first category in walk order that has a mapping wins. For example, [Decoration,
        // Yard] returns Decoration. Matching compares name strings, so it depends on the enum
        // member names lining up.
        foreach (ItemCategory type in categories)
        {
            if (type.ToString() == ItemFilterType.Clothing.ToString()) return ItemFilterType.Clothing;
            if (type.ToString() == ItemCategory.Decoration.ToString()) return ItemFilterType.Decoration;
            if (type.ToString() == ItemCategory.Yard.ToString()) return ItemFilterType.Yard;
            if (type.ToString() == ItemCategory.MazePiece.ToString()) return ItemFilterType.MazeItem;
            if (type.ToString() == ItemCategory.House.ToString()) return ItemFilterType.HouseCategory;
            if (type.ToString() == ItemCategory.Dances.ToString()) return ItemFilterType.Dances;
            if (type.ToString() == ItemCategory.Feelings.ToString()) return ItemFilterType.Feelings;
			if (type.ToString() == ItemCategory.Gestures.ToString()) return ItemFilterType.Gestures;
			if (type.ToString() == ItemCategory.ShowOff.ToString()) return ItemFilterType.ShowOff;

            // Both consumable kinds map to the one consumable filter.
            if (type.ToString() == ItemCategory.ConsumableVanity.ToString()) return ItemFilterType.ConsumableCategory;
            if (type.ToString() == ItemCategory.ConsumableAbility.ToString()) return ItemFilterType.ConsumableCategory;

        }

        return ItemFilterType.Invalid;
    }
    
    /// <summary>
    /// The maze response is handled before the inventory fetch begins, so maze pieces are known
    /// when inventory objects arrive.
    /// </summary>
    private void GetMazeObjCallback(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
		MazeManager.Instance.GetNotSavedMazePiecesResponseHandler(session, response, request);
        GetInventoryObjects(null, null);
    }

    /// <summary>
    /// A missing icon rejects the item, while a missing prefab only logs a warning and the item is
    /// kept.
    /// </summary>
    private static bool IsValidItem(ItemBase item)
    {
        if (item.playerItem.icon == null)
        {
            Debug.LogWarning("Item " + item.playerItem.item.oid.ToLong());
            Debug.LogWarning("PlayerItem " + item.playerItem.oid.ToString() + " is missing the icon url. It won't be made visible to the user.");
            return false;
        }

        if (item.playerItem.prefab == null)
        {
            Debug.LogWarning("Item " + item.playerItem.item.oid.ToLong());
            Debug.LogWarning("PlayerItem " + item.playerItem.oid.ToString() + " is does not have a prefab url.");
        }

        return true;
    }

    //--------------------------------------------------------------------------
    // GetClothingItems
    //--------------------------------------------------------------------------
    public void GetClothingItems(List<List<ItemBase>> filteredItemsList)
    {
        // clear old items
        filteredItemsList.Clear();

        // find category
        GSFItemCategory targetCategory = new GSFItemCategory();
        // If no category is named "Clothing", targetCategory stays the default instance created
        // above, and every stack is then tested against its oid.
        foreach (GSFItemCategory cat in itemCategories)
        {
            if (cat.name == ItemFilterType.Clothing.ToString())
            {
                targetCategory = cat;
                break;
            }
        }

        // move clothing items to filtered list
        foreach (List<ItemBase> item in mStackingItems)
        {
            // Only the first category of each stack's first item is tested, unlike
            // FilterInventory, which tests every category the first item has.
            if (CheckCategory(item[0].playerItem.item.itemCategories[0].oid, targetCategory.oid, false))
            {
                // Each match is added as a new list holding the same item objects, so removing
                // entries from filteredItemsList's lists leaves mStackingItems intact.
                filteredItemsList.Add(CloneItemList(item));
            }
        }
    }

    /// <summary>
    /// A shallow copy: a new list holding the same ItemBase references.
    /// </summary>
    private List<ItemBase> CloneItemList(List<ItemBase> itemList)
    {
        List<ItemBase> rList = new List<ItemBase>();
        foreach (ItemBase item in itemList)
        {
            rList.Add(item);
        }
        return rList;
    }

    /// <summary>
    /// Optionally removes every stacked maze piece, adds the given instances from the master list,
    /// then refilters.
    /// </summary>
    public void AddMazePiecesToInventoryList(List<GSFOID> items, bool clearExisting)
    {
        if(clearExisting)
        {
			List<List<ItemBase>> clearingList = new List<List<ItemBase>>();
            GSFItemCategory targetCategory = null;
            foreach(var cat in itemCategories)
            {
                if(cat.name == ItemFilterType.MazeItem.ToString())
                {
                    targetCategory = cat;
                    break;
                }
            }
            // Without a category named MazeItem it returns before adding anything or filtering.
            if(targetCategory == null)
            {
                Debug.LogError("No current filter is set, please check");
                return;
            }
            
			// Stacks are collected first because RemoveItem changes mStackingItems, and changing a
			// List while a foreach walks it throws.
			foreach(var list in mStackingItems)
			{
				if(CheckCategory(list[0].playerItem.item.itemCategories[0].oid, targetCategory.oid, false))
				{
					clearingList.Add(list);
				}
			}
			
			for(int x = 0; x < clearingList.Count; x++)
			{
				// Walks backwards because clearingList[x] is the same list RemoveItem shrinks.
				// With Count 3, indexes 2, 1 and 0 are removed in turn and each stays valid.
				for(int y = clearingList[x].Count - 1; y >= 0; y--)
				{
					RemoveItem(clearingList[x][y]);
				}
			}
        }

        // Each oid is looked up in the master list, so these pieces must already have been built,
        // for example by an inventory load.
        foreach(GSFOID item in items)
        {
            AddItem(GetItemById(item));
        }
        // The refilter delivers the result to a pending callback, or to the grid if that flag is
        // set.
        FilterInventory();
    }
    
    /// <summary>
    /// Adds the item and refilters, so a pending callback or the grid sees the change at once.
    /// </summary>
    public void AddToInventoryList(ItemBase item)
    {
        AddItem(item);
        FilterInventory();
    }
    
    /// <summary>
    /// Adds the item without filtering; a later FilterInventory call makes it visible.
    /// </summary>
    public void AddItemWithoutFilter(ItemBase item)
    {
        AddItem(item);
    }

    /// <summary>
    /// Removes one instance, matched by player-item oid, and returns whether it was found.
    /// </summary>
    public bool RemoveItem(ItemBase item)
    {
        GSFOID oid = item.playerItem.item.oid;
        for (int i = mStackingItems.Count - 1; i >= 0; --i)
        {
            // Several stacks can share a catalog oid when items are notStackableDisplay, so the
            // search continues to other stacks when this one lacks the instance.
            if (mStackingItems[i][0].playerItem.item.oid == oid)
            {
				for (int z = mStackingItems[i].Count - 1; z >= 0; z--) 
				{
					ItemBase currentItem = mStackingItems[i][z];
					if (currentItem.playerItem.oid == item.playerItem.oid)
					{
						bool removed = mStackingItems[i].Remove(mStackingItems[i][z]);
						// An emptied stack is dropped; other code reads element [0] of every
						// stack, so no empty stack may stay.
						if(mStackingItems[i].Count == 0)
						{
							mStackingItems.Remove(mStackingItems[i]);
						}
						return removed;
					}
				}
                
            }
        }
		return false;
    }

    /// <summary>
    /// Removes the first instance in the last stack, scanning from the end, whose catalog oid
    /// matches, whatever its player-item oid is.
    /// </summary>
    public bool RemoveItem(GSFItem item)
    {
        GSFOID oid = item.oid;
		
        for (int i = mStackingItems.Count - 1; i >= 0; --i)
        {

            if (mStackingItems[i][0].playerItem.item.oid == oid)
            {
                bool removed = mStackingItems[i].Remove(mStackingItems[i][0]);
                if(mStackingItems[i].Count == 0)
                {
                    mStackingItems.Remove(mStackingItems[i]);
                }
				return removed;
            }
        }
		return false;
    }

    //--------------------------------------------------------------------------
    // IsInventoryLoaded
    //--------------------------------------------------------------------------
    public bool IsInventoryLoaded()
    {
        // Reads and resets the flag: after one load the first call returns true and every later
        // call returns false until the next load.
        bool ret = mIsInventoryLoaded;
        mIsInventoryLoaded = false;
        return ret;
    }

    //--------------------------------------------------------------------------
    // Public getters and setters
    //--------------------------------------------------------------------------
    public GSFItemCategory GetItemCategory(ItemFilterType type)
    {
        // The list can become null if the server's category response carried none.
        if (itemCategories == null)
        {
            return null;
        }

        foreach (GSFItemCategory category in itemCategories)
        {
            if (type.ToString() == category.name)
            {
                return category;
            }
        }
        return null;
    }
    
    public GSFItemCategory GetCategory(GSFOID categoryId)
    {
        // Returns null when no category has this oid.
        return itemCategories.Find(category => category.oid == categoryId);
    }
    
    /// <summary>
    /// Appends without checking for duplicates; every lookup then returns the first match.
    /// </summary>
    public void AddToCategoryList(GSFItemCategory category)
    {
        itemCategories.Add(category);
    }

    //--------------------------------------------------------------------------
    // MoveItem
    //--------------------------------------------------------------------------
    public static bool MoveItem(ItemBase item, int ordinal, int containerId)
    {
        return true;
    }

    //--------------------------------------------------------------------------
    // MoveItem
    //--------------------------------------------------------------------------
    public static bool MoveItem(ItemBase item, int roomId, Vector3 position, double rotation)
    {
        return true;
    }

    //--------------------------------------------------------------------------
    // SwapItems
    //--------------------------------------------------------------------------
    public bool SwapInventoryPositions(ItemBase item1, ItemBase item2)
    {
        if (item1 == null || item2 == null)
        {
            // invalid item passed in
            return false;
        }

        // item1's ordinal is saved first because it is overwritten before item2 is updated. With
        // ordinals 3 and 7, item1 is sent 7 and item2 is sent 3.
        int swapOrdinal = item1.playerItem.ordinal;

        // Update item1
        MoveInventoryItem(item1.playerItem.oid, null, null, (short)item2.playerItem.ordinal);
        // Local ordinals change at once, without waiting for the server; each successful move
        // reply then triggers a full inventory refetch.
        item1.playerItem.ordinal = item2.playerItem.ordinal;

        // Update item2
        MoveInventoryItem(item2.playerItem.oid, null, null, (short)swapOrdinal);
        item2.playerItem.ordinal = swapOrdinal;

        return true;
    }

    //--------------------------------------------------------------------------
    // ConsumeItem
    //--------------------------------------------------------------------------
    public static bool ConsumeItem(ItemBase item)
    {
        if (item == null)
        {
            return false;
        }

		return true;
    }

    //--------------------------------------------------------------------------
    // OrganizeInventory
    //--------------------------------------------------------------------------
    public static bool OrganizeInventory(Comparison<List<ItemBase>> comparison)
    {
        if (comparison == null)
        {
            // invalid comparison method
            return false;
        }

        // Sorts the live list in place; List.Sort is not stable, so stacks that compare equal may
        // change order.
        mStackingItems.Sort(comparison);
        return true;
    }
    
    public bool SetYardStatus(GSFOID oid, bool status)
    {
        // Searches by player-item oid. On a match it sets the flag, repopulates the grid and
        // returns true; with no match it returns false.
        foreach (List<ItemBase> items in mStackingItems)
        {
            foreach(ItemBase item in items)
            {
                if(item.playerItem.oid == oid)
                {
                    item.playerItem.isYard = status;
                    USPopulateInventoryGrid.Instance.RepopulateGrid();

                    return true;
                }
            }
        }
        return false;
    }

    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    //-- Private custom methods --------------------------------------------
    //--------------------------------------------------------------------------
    static private int ItemTypeSort(List<ItemBase> itemList1, List<ItemBase> itemList2)
    {
        // Ranks stacks by the ItemCategory of the first category of each stack's first item, then
        // by catalog oid. For example, two stacks with equal category rank and catalog oids 40 and
        // 12 sort as 12 before 40.
        GSFItem item1 = itemList1[0].playerItem.item;
        GSFItem item2 = itemList2[0].playerItem.item;
        int rank = GetItemType(item1.itemCategories[0].oid).CompareTo(GetItemType(item2.itemCategories[0].oid));
        if(rank == 0)
        {
        	rank = item1.oid.ToLong().CompareTo(item2.oid.ToLong());
        }
		return rank;
    }

    //--------------------------------------------------------------------------
    // FilterInventory
    //--------------------------------------------------------------------------
    static private void FilterInventory()
    {
		// Builds a new outer list, but it holds the same inner stacks as mStackingItems.
		List<List<ItemBase>> filteredItems = new List<List<ItemBase>>();

        // Find target item category corresponding to the selected ItemFilterType
        GSFItemCategory targetCategory = null;
        foreach (var cat in itemCategories)
        {
            if (cat.name == mCurrentFilterCategory.ToString()) // compare as string (deals with issues between filter type & item category names)
            {
                targetCategory = cat;
                break;
            }
        }

        // With no category matching the filter name it returns early; the pending callback and the
        // grid flag both stay set for a later filter.
        if (targetCategory == null)
        {
            Debug.LogError("No current filter is set, please check");
            return;
        }

		// False makes CheckCategory walk up the tree, so items in sub-categories of the target
		// match as well.
		bool excludeTargetCategory = false;
		
		// Houses are left out of the yard filter.
		bool inYardMode = mCurrentFilterCategory == ItemFilterType.Yard;
		foreach (List<ItemBase> items in mStackingItems)
        {
			// The yard exclusion reads ItemBase.categories (ItemType values), not the server
			// category list.
			if (inYardMode && items[0].categories.Contains(ItemType.House))
			{
				continue;
			}

            // Any one of the first item's categories qualifies the whole stack; the rest of the
            // stack is not examined.
            foreach (GSFItemCategory itemCategory in items[0].playerItem.item.itemCategories)
            {
                if (CheckCategory(itemCategory.oid, targetCategory.oid, excludeTargetCategory))
                {
                    filteredItems.Add(items);
                    break;
                }
            }
        }

        // A pending callback takes precedence, and the grid is updated only when no callback was
        // waiting.
        if (currentCallback != null)
        {
            currentCallback(filteredItems);
            currentCallback = null;
        }
        else if (UpdateInventoryGridOnNextFilter)
        {
            USPopulateInventoryGrid.Instance.OnInventoryLoaded(filteredItems);
            UpdateInventoryGridOnNextFilter = false;
        }
    }

    /// <summary>
    /// True when categoryId is the target or, unless itself is true, when one of its ancestors is.
    /// For example, if A's parent is B and B's parent is T, CheckCategory(A, T, false) goes A, B, T
    /// and returns true; with itself true, only A == T counts.
    /// </summary>
    static public bool CheckCategory(GSFOID categoryId, GSFOID targetCategoryId, bool itself)
	{
		if (categoryId == targetCategoryId)
		{
			return true;
		}
		if (!itself)
		{
			foreach (GSFItemCategory category in itemCategories)
			{
				if (category.oid == categoryId)
				{
					if (category.parentId == null)
					{
						return false;
					}
					else
					{
						return CheckCategory(category.parentId, targetCategoryId, false);
					}
				}
			}
		}
		// Also reached when categoryId is not in itemCategories.
		return false;
	}
    
    /// <summary>
    /// Returns the nearest category, starting with categoryId itself and going up, whose name is an
    /// ItemCategory member; it returns Invalid when the chain leaves the list.
    /// </summary>
    static public ItemCategory GetItemType(GSFOID categoryId)
	{
		foreach (GSFItemCategory category in itemCategories) 
		{
			// Unnamed categories are skipped even when their oid matches, so such an oid yields
			// Invalid instead of its parent's type.
			if (!string.IsNullOrEmpty(category.name)) {
				if (categoryId == category.oid) {
					// IsDefined compares names case-sensitively, so a name differing only in case
					// is treated as undefined and the parent is tried instead.
					if (Enum.IsDefined (typeof(ItemCategory), category.name)) {
						return (ItemCategory)Enum.Parse (typeof(ItemCategory), category.name, true);
					} else {
						return GetItemType (category.parentId);
					}
				}
			}
		}
		return ItemCategory.Invalid;
	}
	
	/// <summary>
	/// Appends the type of categoryId and of every ancestor to list, nearest first, and returns the
	/// same list object. For example, a chain whose names are a member, a non-member and a member
	/// adds two values.
	/// </summary>
	static public List<ItemCategory> GetItemTypes(GSFOID categoryId, List<ItemCategory> list)
	{
		foreach (GSFItemCategory category in itemCategories) 
		{
			if (category != null && categoryId == category.oid) 
			{
			    // A null name is replaced with an empty string on the shared category object
			    // itself.
			    if (category.name == null)
			    {
			        category.name = string.Empty;
			    }
			    
			    if (Enum.IsDefined(typeof(ItemCategory), category.name))
			    {
					list.Add((ItemCategory)Enum.Parse(typeof(ItemCategory), category.name, true));
				}

				// Recurses to the parent whether or not this name matched, and stops when no
				// category has the given oid.
				return GetItemTypes(category.parentId, list);
			}
		}
		return list;
	}

	private static void InitializeFromFile(string fileName)
	{
		// The asset loads asynchronously; loadedCallback receives it.
		DownloadManager.LoadAsset(fileName, loadedCallback, typeof(TreeNode));
	}
	
	/// <summary>
	/// Deserializes each child tagged "Item" into a new GSFItem, then refilters the current stacks.
	/// </summary>
	private static void loadedCallback(string path, object resource, object param)
	{
		if (resource != null && resource.GetType() == typeof(TreeNode))
		{
			TreeNode treeNode = (TreeNode)resource;
			foreach (TreeNode itemTreeNode in treeNode.children)
			{
				if (itemTreeNode.TagIs("Item"))
				{
					GSFItem item = new GSFItem();
					item.SerializeFrom(itemTreeNode);
				}
			}
			FilterInventory();
		}
	}

    //--------------------------------------------------------------------------
    // GetInventory
    // This is used when we have access to Gamesparks to retrieve a person's inventory.
    //--------------------------------------------------------------------------
    void GetInventoryObjects(GSFOID inventoryTypeId, GSFOID containerId)
    {  
		// The response rebuilds every stack in GetInventoryObjectsResponseHandler, and errors are
		// logged through ErrorHandlerInventory.
		UserServiceCall(GSFUserMessageTypes.GET_INVENTORY_OBJECTS, new GSFGetInventoryObjectsSvc.GSFRequest(
			containerID: containerId),
			new GSFSession.CallResponseHandler(GetInventoryObjectsResponseHandler), new GSFSession.CallErrorHandler(ErrorHandlerInventory));
    }
    
    //--------------------------------------------------------------------------
    // GetItemCategories
    //--------------------------------------------------------------------------
    public void GetItemCategories()
  	{
  		// Always asks the server; the response replaces itemCategories and then sends
  		// "ItemCategoryEvent".
  		UserServiceCall(GSFUserMessageTypes.GET_CMS_ITEMCATEGORIES, new GSFGetItemCategoriesSvc.GSFRequest(), 
			new GSFSession.CallResponseHandler(GetItemCategoriesResponseHandler), new GSFSession.CallErrorHandler(ErrorHandler));
  	}
  	
  	//--------------------------------------------------------------------------
  	// GetItemCategories
  	//--------------------------------------------------------------------------
  	public void GetItemCategories(bool isDirty)
  	{
  		// The list starts empty, not null: an empty list has not been fetched yet.
  		if(itemCategories == null || itemCategories.Count == 0 || isDirty)
  		{
  			// A null list, an empty list or a dirty request refetches; otherwise listeners are
  			// notified with the cached list right away.
  			GetItemCategories();
  		}
  		else
  		{
  			NotificationService<List<GSFItemCategory>>.Notify("ItemCategoryEvent", itemCategories);
  		}
  	}

    //--------------------------------------------------------------------------
    // MoveInventoryItem
    //--------------------------------------------------------------------------
    public void MoveInventoryItem(GSFOID targetId, GSFOID destinationId, int? destinationType, short? ordinal)
    {
		// A successful reply triggers a full inventory refetch in
		// MoveInventoryItemResponseHandler.
		UserServiceCall(GSFUserMessageTypes.MOVE_INVENTORY_ITEM, new GSFMoveInventoryItemSvc.GSFRequest(targetId, destinationId, destinationType, ordinal),
			new GSFSession.CallResponseHandler(MoveInventoryItemResponseHandler), new GSFSession.CallErrorHandler(ErrorHandler));
    }
    
    public void SwapInventoryItem(GSFOID firstItemId, GSFOID secondItemId)
    {
		UserServiceCall(GSFUserMessageTypes.SWAP_INVENTORY_ITEMS, new GSFSwapInventoryItemsSvc.GSFRequest(firstItemId, secondItemId),
			new GSFSession.CallResponseHandler(SwapInventoryItemResponseHandler), new GSFSession.CallErrorHandler(ErrorHandler));
    }
    
    public void ConsumeInventoryItem(GSFOID inventoryId)
    {
		// On success the grid is repopulated; the stacks themselves are not changed here.
		UserServiceCall(GSFUserMessageTypes.CONSUME_INVENTORY_ITEM, new GSFConsumeInventoryItemSvc.GSFRequest(
			inventoryID: inventoryId),
			new GSFSession.CallResponseHandler(ConsumeInventoryItemResponseHandler), new GSFSession.CallErrorHandler(ErrorHandler));
    }
    
    /// <summary>
    /// Attaches to the item's first acceptable slot. The item must already be in the master list.
    /// </summary>
    public void AttachInventoryItem(GSFOID inventoryId, AttachItemCallback callback)
    {
        ItemBase item = GetItemById(inventoryId);
        
        if (item != null && item.playerItem.item.acceptableSlotIds != null && item.playerItem.item.acceptableSlotIds.Count > 0)
        {
            AttachInventoryItem(inventoryId, item.playerItem.item.acceptableSlotIds[0], callback);
        }
        else if (callback != null)
        {
            // Failure is logged and reported only when a callback is given; without one nothing
            // happens.
            if (item == null)
            {
                Debugger.LogError("Cannot attach inventory item - invalid item OID");
            }
            else
            {
                Debugger.LogError("Cannot attach inventory item - no slot found");
            }
            
            callback(false);
        }
    }
    
    public void AttachInventoryItem(GSFOID inventoryId, GSFOID slotId, AttachItemCallback callback)
    {
        // Stored in the single attach slot and read by both attach handlers.
        mAttachItemCallback = callback;

        // Dresses the current player's active avatar.
        UserServiceCall(GSFUserMessageTypes.DRESS_AVATAR, new GSFDressAvatarSvc.GSFRequest(
            inventoryID: inventoryId,
            playerAvatarID: ClientManager.Instance.player.activePlayerAvatar.oid,
            slotID: slotId
		), 
		new GSFSession.CallResponseHandler(AttachInventoryItemResponseHandler), new GSFSession.CallErrorHandler(AttachInventoryItemErrorHandler));
    }
    
    public void DetachInventoryItem(GSFOID inventoryId, AttachItemCallback callback)
    {
        // Undresses a single item from the current player's active avatar.
        List<GSFOID> itemList = new List<GSFOID>();
        itemList.Add(inventoryId);
        
        mDetachItemCallback = callback;
        
        UserServiceCall(GSFUserMessageTypes.UNDRESS_AVATAR, new GSFUndressAvatarSvc.GSFRequest(
            playerAvatarID: ClientManager.Instance.player.activePlayerAvatar.oid,
            inventoryIDs: itemList
		),
			new GSFSession.CallResponseHandler(DetachInventoryItemResponseHandler), new GSFSession.CallErrorHandler(DetachInventoryItemErrorHandler));
    }
    
    /// <summary>
    /// Fetches the items on the current player's active avatar; the error handler passes a null
    /// list.
    /// </summary>
    public void GetAttachedInventoryItems(AttachedItemsCallback callback, object callData)
    {
        mAttachedItemsCallback = callback;
        mAttachedItemsCallData = callData;
    
        UserServiceCall(GSFUserMessageTypes.GET_AVATAR_ITEMS, new GSFGetAvatarItemsSvc.GSFRequest(
            playerAvatarID: ClientManager.Instance.player.activePlayerAvatar.oid,
            playerID: ClientManager.Instance.player.oid),
    		new GSFSession.CallResponseHandler(GetAttachedInventoryItemsResponseHandler), new GSFSession.CallErrorHandler(GetAttachedInventoryItemsErrorHandler));
    }
    
    /// <summary>
    /// Same as above for any player and avatar given by oid.
    /// </summary>
    public void GetAttachedInventoryItems(GSFOID playerId, GSFOID playerAvatarId, AttachedItemsCallback callback, object callData)
    {
        mAttachedItemsCallback = callback;
        mAttachedItemsCallData = callData;
    
        UserServiceCall(GSFUserMessageTypes.GET_AVATAR_ITEMS, new GSFGetAvatarItemsSvc.GSFRequest(
            playerAvatarID: playerAvatarId,
            playerID: playerId),
			new GSFSession.CallResponseHandler(GetAttachedInventoryItemsResponseHandler), new GSFSession.CallErrorHandler(GetAttachedInventoryItemsErrorHandler));
    }

    public void CancelConsumableItem(GSFOID inventoryId, GSFOID itemId, AttachItemCallback callback = null)
    {
        mCancelItemCallback = callback;
        
        // Sends an event with itemId as subject and target, inventoryId as context and a count of
        // 1; the fixed GSFOID is the request's first argument. The callback reports whether the
        // call succeeded.
        UserServiceCall(GSFUserMessageTypes.ADD_EVENT, new GSFAddEventSvc.GSFRequest(
            new GSFOID(322570323317856697L),
            itemId, // subject
            inventoryId, // context
            itemId, // target
			count: 1),
			new GSFSession.CallResponseHandler(CancelConsumableItemResponseHandler), new GSFSession.CallErrorHandler(CancelConsumableItemErrorHandler));
    }

	public void GetCMSItemById(GSFOID itemId, ItemCallback callback, GSFPlayerItem playerItem)
	{
		// callback and playerItem are passed along with the request and read back by the handler
		// as viewContext[0] and viewContext[1].
		UserServiceCall(GSFUserMessageTypes.GET_ITEM_BY_ID, new GSFGetItemByIdSvc.GSFRequest(
		    itemID: itemId),
				new GSFSession.CallResponseHandler(GetItemByIdResponseHandler), new GSFSession.CallErrorHandler(GetItemByIdErrorHandler), callback, playerItem);
	}
    
    /// <summary>
    /// Bundles the targets that must be updated into one object, so they fit the loader's single
    /// param argument.
    /// </summary>
    private struct LoadItemDetailsStruct
    {
        public GSFItem gsfItem;
        public UIWidget gridItem;
        public House house;
    }

    public static void LoadLocalizedName(GSFItem item, UIWidget gridItem, House house)
    {
        LoadItemDetailsStruct param;
        param.gsfItem = item;
        param.gridItem = gridItem;
        param.house = house;
        
        // Does nothing unless the asset map has a "Text" entry holding at least one asset; only
        // the first asset is loaded.
        if (item.assetMap.ContainsKey("Text"))
        {
            List<GSFAsset> assets = item.assetMap["Text"];

            if(assets.Count > 0)
                DownloadManager.LoadAsset(assets[0],
                                          OnItemTextLoaded,
                                          typeof(TreeNode),                                   
                                          param,
                                          true,
                                          false);
        }
    }
    
    public static void LoadLocalizedName(GSFItem item, UIWidget gridItem)
    {
        LoadLocalizedName(item, gridItem, null);
    }
    
    public static void LoadLocalizedName(GSFItem item, House house)
    {
        LoadLocalizedName(item, null, house);
    }
    
    /// <summary>
    /// Writes the first "Name" child into the item's localizedName, then updates the grid tooltip
    /// and the house name when they were supplied.
    /// </summary>
    private static void OnItemTextLoaded(string pPath, object pTreenodeObj, object pParam)
    {
        TreeNode tn = pTreenodeObj as TreeNode;
        // The struct arrives boxed and unboxes as a copy, but its fields are references, so writes
        // reach the shared item, widget and house.
        LoadItemDetailsStruct param = (LoadItemDetailsStruct) pParam;
                
        if (!tn.hasChildren)
        {
            Debug.LogError("Item downloaded text is NULL");
            return;
        }

        foreach (TreeNode child in tn.children)
        {
            if (child.tag == "Name")
            {
                param.gsfItem.localizedName = child.value.ToString();
                if (param.gridItem != null)
                {
                    param.gridItem.tooltip = param.gsfItem.localizedName;
                }
                if (param.house != null)
                {
                    param.house.CalculateUpgradeName();
                }
                break;
            }
        }
    }
    
    //--------------------------------------------------------------------------
    //--------------------------------------------------------------------------
    //-- GameSparks callbacks ----------------------------------------------
    //--------------------------------------------------------------------------

    //--------------------------------------------------------------------------
    // GetInventoryObjectsResponseHandler
    //--------------------------------------------------------------------------
    static private void GetInventoryObjectsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {   
        // Rebuilds the stacks from a full server listing, then sorts, filters, notifies and marks
        // the inventory loaded.
        GSFGetInventoryObjectsSvc.GSFResponse resp = (GSFGetInventoryObjectsSvc.GSFResponse)response.Body;
            
        // Only the stacks are cleared; the master list keeps earlier objects, so they can be
        // reused below.
        mStackingItems.Clear();

        // build out new items check to see if it already exists in the master list
        // if it does, simply update the PlayerItem with the new data
        foreach(GSFPlayerItem pItem in resp.playerItems)
        {
			if(pItem == null)
			{
			    Debug.LogError("ERROR: pItem is null");
			}
			else
			{
	 			// Known instances get the new player item and are re-stacked without being
	 			// rebuilt, so the typed object from their first build is kept. This branch runs
	 			// before the maze-piece test, so a known maze piece is stacked too.
	 			if (mMasterItemList.ContainsKey(pItem.oid))
            	{
                	mMasterItemList[pItem.oid].playerItem = pItem;
                	AddItem(mMasterItemList[pItem.oid]);
            	}
            	else if (pItem.parentPioId != null) // maze piece
            	{
					// A new maze piece goes into the master list only, not into the stacks.
					Instance.BuildGSFItem(pItem, false);
            	}
            	else
				{
					// BuildGSFItem returns null for an invalid item, and such an item simply does
					// not appear.
					Instance.BuildGSFItem(pItem, true);
				}
			}
        } 
        
		// The sort runs after every insertion; see OrganizeInventory for ordering of equal stacks.
		OrganizeInventory(ItemTypeSort);
        FilterInventory();       

		NotificationService<List<List<ItemBase>>>.Notify("InventoryObjectEvent", mStackingItems);

		// Set after filtering and notifying, so IsInventoryLoaded reports true only once
		// everything above has finished.
		Instance.mIsInventoryLoaded = true;
		Instance.mIsInventoryListDirty = false;
    }

    /// <summary>
    /// Joins the first stackable stack with the same catalog oid; otherwise it starts a new stack
    /// at its sorted position.
    /// </summary>
    static private void AddItem(ItemBase item)
    {
        GSFOID itemOid = item.playerItem.item.oid;

        // A notStackableDisplay item skips stacking and always gets a stack of its own.
        if (!item.notStackableDisplay)
        {
            for (int i = 0; i < mStackingItems.Count; ++i)
            {
                if (!mStackingItems[i][0].notStackableDisplay)
                {
                    if (mStackingItems[i][0].playerItem.item.oid == itemOid)
                    {
                        // check to make sure it doesn't already exist
                        if (mStackingItems[i].Find(baseItem => baseItem.playerItem.oid == item.playerItem.oid) == null)
                        {
                            mStackingItems[i].Add(item);
                        }
                        // Returns even when this instance was already in the stack, so the same
                        // player item is never stacked twice.
                        return;
                    }
                }
            }
        }

        List<ItemBase> itemGroup = new List<ItemBase>();
        itemGroup.Add(item);

        // Inserts before the first stack that ranks strictly higher, so it lands after equal
        // stacks. For example, with stack ranks 1, 1, 3 and a new rank 2, the new stack goes in at
        // index 2.
        for(int i = 0; i < mStackingItems.Count; i++) // sorted insertion
        {
            List<ItemBase> otherGroup = mStackingItems[i];
            if(ItemTypeSort(itemGroup, otherGroup) < 0)
            {
                mStackingItems.Insert(i, itemGroup);
                return;
            }
        }
        mStackingItems.Add(itemGroup);
    }

    //--------------------------------------------------------------------------
    // GetItemCategoriesResponseHandler
    //--------------------------------------------------------------------------
    void GetItemCategoriesResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {  
        GSFGetItemCategoriesSvc.GSFResponse resp = (GSFGetItemCategoriesSvc.GSFResponse)response.Body;
        
        // Replaces the list object, so any reference taken earlier keeps the old categories.
        itemCategories = resp.itemCategories;
    
        NotificationService<List<GSFItemCategory>>.Notify("ItemCategoryEvent", itemCategories);
    }

    //--------------------------------------------------------------------------
    // MoveInventoryItemResponseHandler
    //--------------------------------------------------------------------------
    void MoveInventoryItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        GSFMoveInventoryItemSvc.GSFResponse resp = (GSFMoveInventoryItemSvc.GSFResponse)response.Body;

        // Success triggers a full refetch, which re-sorts, refilters and invokes any pending
        // GetInventory callback.
        if (resp.isSuccessful)
        {
            GetInventoryObjects(null, null);
        }
    }

    void SwapInventoryItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    void ConsumeInventoryItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // Only the grid is repopulated; the stacks and quantities are left unchanged.
        USPopulateInventoryGrid.Instance.RepopulateGrid();
    }
    
    void AttachInventoryItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // Finds the item from the request's inventoryID.
        GSFDressAvatarSvc.GSFRequest req = (GSFDressAvatarSvc.GSFRequest)request.Body;
        ItemBase item = GetItemById(req.inventoryID);
        if (item != null)
        {
            GSFPlayerItem pItem = item.playerItem;
            // Decrements the local quantity and removes the item once it is zero or less. For
            // example, a quantity of 1 becomes 0 and the item is removed, while 3 becomes 2 and it
            // stays.
            if (--pItem.quantity <= 0)
            {
                Instance.RemoveItem(item);
            }
        
            USPopulateInventoryGrid.Instance.RepopulateGrid();   
        }
		
		// Reports success even when the item was not found locally; the stored callback is not
		// cleared.
		if (mAttachItemCallback != null)
		{
			mAttachItemCallback(true);
		}
    }

    void AttachInventoryItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        // Logged through the base ErrorHandler before the callback hears of the failure.
        ErrorHandler(session, error, request);
        
        if (mAttachItemCallback != null)
        {
            mAttachItemCallback(false);
        }
    }

    void DetachInventoryItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // The stored detach callback is not cleared after it runs.
        if (mDetachItemCallback != null)
        {
            mDetachItemCallback(true);
        }
    }

    void DetachInventoryItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorHandler(session, error, request);
        
        if (mDetachItemCallback != null)
        {
            mDetachItemCallback(false);
        }
    }
    
    void GetAttachedInventoryItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        // The callback receives the server's avatar item list together with the call data that was
        // stored with it.
        if (mAttachedItemsCallback != null)
        {
            GSFGetAvatarItemsSvc.GSFResponse resp = (GSFGetAvatarItemsSvc.GSFResponse)response.Body;
            
            mAttachedItemsCallback(resp.avatarItems, mAttachedItemsCallData);
        }
    }

    void GetAttachedInventoryItemsErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorHandler(session, error, request);

        if (mAttachedItemsCallback != null)
        {
            // A null list signals the failure to the callback.
            mAttachedItemsCallback(null, mAttachedItemsCallData);
        }
    }

    void CancelConsumableItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        if (mCancelItemCallback != null)
        {
            mCancelItemCallback(true);
        }
    }

    void CancelConsumableItemErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorHandler(session, error, request);

        if (mCancelItemCallback != null)
        {
            mCancelItemCallback(false);
        }
    }

	void GetItemByIdResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{ 
		// viewContext[0] must hold the ItemCallback passed in GetCMSItemById.
		ItemCallback callback = (ItemCallback)viewContext[0];
		GSFPlayerItem playerItem = null;
        if (viewContext.Length > 1)
        {
            playerItem = (GSFPlayerItem)viewContext[1]; 
        }

		GSFGetItemByIdSvc.GSFResponse resp = (GSFGetItemByIdSvc.GSFResponse)response.Body;	

		if (callback != null)
		{	
			// The player item is forwarded only when the request carried one.
			if(viewContext.Length > 1)	
			{
				callback.Invoke(resp.item, playerItem);
			}
			else 
			{
				callback.Invoke(resp.item);
			}
		}	
	}

	void GetItemByIdErrorHandler(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		ErrorHandler(session, error, request);
	}

    /// <summary>
    /// On failure the award callback gets null. It is cleared before ProcessNextAward, so the queue
    /// keeps moving after an error.
    /// </summary>
    void ItemAwardedErrorHandlerInventory(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        ErrorHandlerInventory(session, response, request);

        if (mAwardCallback != null)
        {
            mAwardCallback(null, mAwardCallData);
            mAwardCallback = null;
        }
        
        ProcessNextAward();
    }
    
    /// <summary>
    /// Virtual so a subclass can change how inventory errors are reported; award errors also pass
    /// through here.
    /// </summary>
    protected virtual void ErrorHandlerInventory(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
    {
        Debugger.LogError("Inventory Error: " + response.ToString());
    }
    
    /// <summary>
    /// Replays queued awards through ItemAwarded until one starts a server call. Awards answered
    /// from cache need no server call, so the next one is replayed straight away.
    /// </summary>
    private void ProcessNextAward()
    {
        // For example, with queued awards A, already cached, and B, not cached, A is answered at
        // once, B starts a lookup, and any awards after B wait for that lookup's answer.
        while (mPendingAwards.Count > 0 && mAwardCallback == null)
        {
            AwardData awardData = mPendingAwards.Dequeue();
            ItemAwarded(awardData.mPlayerItemId, awardData.mItemId, awardData.mAwardCallback, awardData.mAwardCallData);
        }
    }
}
