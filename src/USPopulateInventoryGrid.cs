/*
 * Shows the player's inventory, grouped into stacks, as a paged grid filtered by one item
 * category. PopulateGrid asks InventoryManager for the groups. OnInventoryLoaded may first play a
 * smoke effect where an item was sold, and then PopulateGridItems rebuilds one grid widget per
 * group. UpdateGrid moves a window of mDisplayCapacity groups, clamps it to the list and loads
 * icons and tooltips for that window. UpdateHouseStatus then steps through the groups one at a
 * time, waiting on maze-count events, to add house and fish markers. A separate scroll position is
 * kept for each category, so switching filters returns to where that category was left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class USPopulateInventoryGrid : USPopulateGrid
{
	private const string SparkleSpriteMapPath = "UI/Skins/DockSparkleSheet.png";
	private const string SmokeSpriteMapPath = "UI/Skins/DockSmokeSheet.png";

	private Texture2D SparkleSpriteMap;

	protected Texture2D SmokeSpriteMap;

	/// <summary>
	/// Set by the first OnInit and cleared by that same object's OnDestroy; later instances only
	/// log an error.
	/// </summary>
	private static USPopulateInventoryGrid mInstance;

	protected ItemFilterType category;

	/// <summary>
	/// Per-category scroll positions (the first group index shown). mDisplayIndex mirrors whichever
	/// one belongs to the current category.
	/// </summary>
	private int mAvatarItemIndex;

	private int mHomeItemIndex;

	private int mMazeItemIndex;

	private int mHouseItemIndex;
	
	private int mConsumableItemIndex;

	/// <summary>
	/// Cursor for the UpdateHouseStatus chain, and the grid item index DisplayMarker draws on.
	/// </summary>
	private int mCurrentlyDisplayedIndex;

	/// <summary>
	/// True while a house-status chain is running, so a repopulate during an async maze-count wait
	/// does not start a second chain.
	/// </summary>
	private bool mUpdatingHouseStatus;

	/// <summary>
	/// Number of groups in one page, first columns × rows; GrowDisplayCapacity can raise it.
	/// </summary>
	protected int mDisplayCapacity;

	protected int mDisplayIndex;

	/// <summary>
	/// Groups as last shown. OnInventoryLoaded reads it as the previous layout before
	/// PopulateGridItems swaps in the new list.
	/// </summary>
	protected List<List<ItemBase>> mCurrentlyDisplayed = new List<List<ItemBase>>();

	public static USPopulateInventoryGrid Instance
	{
		get
		{
			return USPopulateInventoryGrid.mInstance;
		}
	}

	/// <summary>
	/// Holds an OID to animate. Both are cleared once an animation has used them, so each effect
	/// plays once.
	/// </summary>
	public GSFOID HighlightedSoldItem { get; set; }

	public GSFOID HighlightedBoughtItem { get; set; }

	public override void OnInit()
	{
		base.OnInit();
		this.HighlightedBoughtItem = null;
		this.HighlightedSoldItem = null;
		// Both sprite sheets load asynchronously and stay null until their callbacks run; an
		// animation started earlier gets a null sprite map.
		DownloadManager.LoadAsset("UI/Skins/DockSparkleSheet.png", new DownloadManager.LoadAssetCallback(this.OnSparkleEffectLoaded), typeof(Texture2D), null, true);
		DownloadManager.LoadAsset("UI/Skins/DockSmokeSheet.png", new DownloadManager.LoadAssetCallback(this.OnSmokeEffectLoaded), typeof(Texture2D), null, true);
		// The smoke animation posts this notification with the new item list as its parameter,
		// which resumes the rebuild in PopulateGridItems.
		NotificationService<object>.AddListener("SmokeAnimationFinished", new CallbackDelegate<object>(this.PopulateGridItems));
		if (USPopulateInventoryGrid.mInstance == null)
		{
			USPopulateInventoryGrid.mInstance = this;
		}
		else
		{
			Debugger.LogError(new object[]
			{
				"There can be only one instance of USPopulateInventoryGrid"
			});
		}
		// For example, a 4-column, 3-row grid gives a page of 12 groups.
		this.mDisplayCapacity = this.mGrid.columns * this.mGrid.rows;
	}

	public override void OnDestroy()
	{
		if (USPopulateInventoryGrid.mInstance == this)
		{
			USPopulateInventoryGrid.mInstance = null;
		}
		base.OnDestroy();
		NotificationService<object>.RemoveListener("SmokeAnimationFinished", new CallbackDelegate<object>(this.PopulateGridItems));
		// Also removed here because a house-status chain may be waiting on it when the grid is
		// destroyed.
		NotificationService<int>.RemoveListener("MazeItemCountEvent", new CallbackDelegate<int>(this.GetMazeItemsHandler));
		if (this.mCurrentlyDisplayed != null)
		{
			this.mCurrentlyDisplayed.Clear();
			this.mCurrentlyDisplayed = null;
		}
	}

	protected override void OnFinishedLoading(object param)
	{
	}

	protected override void PopulateGrid()
	{
		InventoryManager.Instance.GetInventory(new InventoryManager.InventoryCallback(this.OnInventoryLoaded), this.category, false);
	}

	public virtual void OnInventoryLoaded(List<List<ItemBase>> items)
	{
		bool animationPending = false;
		int gridIndex = 0;
		// Walks the old layout, so gridIndex matches the widgets currently on screen, not the new
		// list.
		using (List<List<ItemBase>>.Enumerator enumerator = this.mCurrentlyDisplayed.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				List<ItemBase> group = enumerator.Current;
				UIWidget gridItem = this.mGrid.FindWidget("Grid Item" + gridIndex);
				if (gridItem != null)
				{
					UIPicture icon = gridItem.FindWidget("InventoryIcon") as UIPicture;
					// An icon still carrying an animation is pointed at the new list, and the
					// rebuild waits for that animation's notification instead of running now.
					USAnimatedTexture script = icon.GetScript<USAnimatedTexture>();
					if (script != null)
					{
						script.NotificationName = "SmokeAnimationFinished";
						script.NotificationParam = items;
						animationPending = true;
					}
					ItemBase itemBase = null;
					if (group.Count > 0)
					{
						itemBase = group[0];
					}
					// Smoke plays on a cell whose old group is empty, or that held only the sold
					// item. The view then scrolls to that cell and the highlight is cleared, so
					// later cells do not match.
					if (itemBase == null || (this.HighlightedSoldItem != null && itemBase.playerItem.oid == this.HighlightedSoldItem && group.Count == 1))
					{
						USAnimatedTexture smoke = icon.AddScript<USAnimatedTexture>();
						smoke.spriteHeight = 128;
						smoke.spriteWidth = 128;
						smoke.spriteMapWidth = 4;
						smoke.loop = false;
						smoke.initialDelay = 0f;
						smoke.adjustLeft = -35f;
						smoke.adjustTop = -35f;
						smoke.spriteMap = this.SmokeSpriteMap;
						smoke.NotificationName = "SmokeAnimationFinished";
						smoke.NotificationParam = items;
						smoke.Setup();
						this.HighlightedSoldItem = null;
						animationPending = true;
						this.DisplayItem(gridIndex);
						SoundManager.Instance.PlayMapped("ItemPoof:onMouseClick", SoundManager.VolumeSource.Sounds, null);
					}
				}
				gridIndex++;
			}
		}
		// With no animation pending, the grid is rebuilt at once; otherwise the
		// "SmokeAnimationFinished" listener does it.
		if (!animationPending)
		{
			this.PopulateGridItems(items);
		}
	}

	protected void ShowAnimations(ItemBase item)
	{
		if ((this.HighlightedBoughtItem != null && item.playerItem.item.oid == this.HighlightedBoughtItem) || (this.HighlightedSoldItem != null && item.playerItem.item.oid == this.HighlightedSoldItem))
		{
			// Uses the last group holding this item, which is the newest stack when the same item
			// appears more than once.
			int lastIndexByOID = this.getLastIndexByOID(item.playerItem.item.oid);
			UIWidget gridItem = this.mGrid.FindWidget("Grid Item" + lastIndexByOID, false);
			UIPicture icon = gridItem.FindWidget("InventoryIcon") as UIPicture;
			Texture2D spriteMap = null;
			if (this.HighlightedBoughtItem != null && item.playerItem.item.oid == this.HighlightedBoughtItem)
			{
				spriteMap = this.SparkleSpriteMap;
			}
			// Checked after the bought test, so when both highlights match, smoke replaces
			// sparkle.
			if (this.HighlightedSoldItem != null && item.playerItem.item.oid == this.HighlightedSoldItem)
			{
				spriteMap = this.SmokeSpriteMap;
			}
			this.HighlightedBoughtItem = null;
			this.HighlightedSoldItem = null;
			// Stays true for any transaction type other than Sell.
			bool bought = true;
			if (ShopManager.Instance.lastTransactionType == WorldShopSVCS.WSTransactionType.Buy)
			{
				bought = true;
			}
			else if (ShopManager.Instance.lastTransactionType == WorldShopSVCS.WSTransactionType.Sell)
			{
				bought = false;
			}
			USMerchandiseBoughtSequence sequence = icon.AddScript<USMerchandiseBoughtSequence>();
			sequence.Start(spriteMap, bought);
		}
	}

	protected virtual void PopulateGridItems(object itemsListObj)
	{
		this.mGrid.DestroyAllWidgets();
		this.mCurrentlyDisplayed.Clear();
		// From here the list passed in becomes the displayed layout that every index-based method
		// reads.
		this.mCurrentlyDisplayed = (List<List<ItemBase>>)itemsListObj;
		USHUDInterface.Instance.SelectFilter(InventoryManager.currentFilterCategory, false);
		if (this.HighlightedBoughtItem != null)
		{
			int index = this.getIndexByOID(this.HighlightedBoughtItem);
			if (index > -1)
			{
				// Centers the bought item in the page. With capacity 12, half is 6, so index 10
				// starts at 4 and index 5 starts at 0. Categories not listed leave the stored
				// positions unchanged.
				int halfCapacity = this.mDisplayCapacity >> 1;
				int startIndex = (index <= halfCapacity) ? 0 : (index - halfCapacity);
				switch (this.category)
				{
				case ItemFilterType.AvatarItem:
				case ItemFilterType.Clothing:
					this.mAvatarItemIndex = startIndex;
					this.mDisplayIndex = this.mAvatarItemIndex;
					break;
				case ItemFilterType.Decoration:
					this.mHomeItemIndex = startIndex;
					this.mDisplayIndex = this.mHomeItemIndex;
					break;
				case ItemFilterType.MazeItem:
					this.mMazeItemIndex = startIndex;
					this.mDisplayIndex = this.mMazeItemIndex;
					break;
				case ItemFilterType.HouseCategory:
					this.mHouseItemIndex = startIndex;
					this.mDisplayIndex = this.mHouseItemIndex;
					break;
				case ItemFilterType.ConsumableCategory:
					this.mConsumableItemIndex = startIndex;
					this.mDisplayIndex = this.mConsumableItemIndex;
					break;
				}
			}
		}
		PlayerInstancesManager.Instance.CheckEditor();
		int gridIndex = -1;
		using (List<List<ItemBase>>.Enumerator enumerator = this.mCurrentlyDisplayed.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				List<ItemBase> group = enumerator.Current;
				// Each group is represented by its first item, looked up again in InventoryManager
				// by player-item OID.
				ItemBase itemById = InventoryManager.Instance.GetItemById(group[0].playerItem.oid);
				gridIndex++;
				UIWidget gridItem = this.mGrid.AddWidget<UIWidget>("Grid Item" + gridIndex, false);
				gridItem.SerializeFrom(this.mGrid.gridItemTemplate);
				int itemCount = 0;
				using (List<ItemBase>.Enumerator itemEnumerator = group.GetEnumerator())
				{
					while (itemEnumerator.MoveNext())
					{
						ItemBase groupItem = itemEnumerator.Current;
						// An entry with zero quantity that still has units to expire counts as
						// one; any other entry adds its quantity. A group of such an entry plus
						// one of quantity 2 shows 3.
						if (groupItem.playerItem.quantity == 0 && groupItem.playerItem.unitsToExpire != 0)
						{
							itemCount++;
						}
						else
						{
							itemCount += groupItem.playerItem.quantity;
						}
					}
				}
				// The count badge appears only for more than one unit, on layer 4, above the
				// layer-3 markers.
				if (itemCount > 1)
				{
					UISubPicture countCircle = gridItem.AddWidget<UISubPicture>("Grid Item Circle");
					countCircle.layer = 4;
					countCircle.eventHandling = (uint)UIWidget.EventHandling.None;
					countCircle.serializable = false;
					// Pins a 20-unit square to relative position 1 on both axes, the cell's far
					// corner.
					countCircle.region.SetLeft(1f, -20f);
					countCircle.region.SetRight(1f, 0f);
					countCircle.region.SetTop(1f, -20f);
					countCircle.region.SetBottom(1f, 0f);
					countCircle.SetFace("Icon Notification", false);
					UILabel countLabel = countCircle.AddWidget<UILabel>("Grid Item Label");
					countLabel.layer = 5;
					countLabel.eventHandling = (uint)UIWidget.EventHandling.None;
					countLabel.serializable = false;
					countLabel.region.SetTop(0f, 5f);
					countLabel.alignment = TextAnchor.MiddleCenter;
					countLabel.wordWrap = false;
					countLabel.textColor = Color.black;
					countLabel.text = itemCount.ToString();
					countLabel.font = UIManager.Instance.GetFont("FONT 12 Privaza AW Titling");
				}
				USInventoryItem inventoryItem = gridItem.AddScript<USInventoryItem>();
				inventoryItem.item = itemById;
                if (itemById.categories.Contains(ItemType.Clothing))
                {
                    inventoryItem.visibleInScene = true;
                }
			}
		}
		// Zero shift: this only reclamps the stored position and loads the visible page.
		this.UpdateGrid(0f);
		if (!this.mUpdatingHouseStatus)
		{
			this.mCurrentlyDisplayedIndex = 0;
			this.mUpdatingHouseStatus = true;
			this.UpdateHouseStatus();
		}
	}

	public void UpdateHouseStatus()
	{
		// Ends when the cursor passes the last group, which also clears mUpdatingHouseStatus.
		if (this.mCurrentlyDisplayedIndex < this.mCurrentlyDisplayed.Count)
		{
			bool waitingForCount = false;
			List<ItemBase> list = this.mCurrentlyDisplayed[this.mCurrentlyDisplayedIndex];
			if (list.Count > 0 && list[0].categories.Contains(ItemType.House))
			{
				GSFOID mazeOidByParentOid = ZoneManager.Instance.GetMazeOidByParentOid(list[0].playerItem.oid);
				if (mazeOidByParentOid != null)
				{
					GSFPlayerMaze playerMaze = ZoneManager.Instance.GetPlayerMaze(mazeOidByParentOid);
					if (playerMaze != null)
					{
						// The chain pauses here until GetMazeItemsHandler receives the maze's item
						// count and moves it on.
						waitingForCount = true;
						MazeManager.Instance.GetMazeItemsCount(playerMaze.oid, playerMaze.playerId);
						NotificationService<int>.AddListener("MazeItemCountEvent", new CallbackDelegate<int>(this.GetMazeItemsHandler));
					}
				}
                if (!string.IsNullOrEmpty(list[0].OverrideName))
				{
					UIWidget gridItem = this.mGrid.FindWidget("Grid Item" + this.mCurrentlyDisplayedIndex, false);
					if (gridItem != null)
					{
						gridItem.tooltip = list[0].OverrideName;
					}
				}
			}
			else if (list.Count > 0 && list[0].categories.Contains(ItemType.Aquarium))
			{
				// Any aquarium entry with attached items marks the cell with the fish icon.
				bool hasFish = false;
				for (int i = 0; i < list.Count; i++)
				{
					if (!waitingForCount)
					{
						if (list[i].playerItem.attachedItems != null && list[i].playerItem.attachedItems.Count > 0)
						{
							hasFish = true;
						}
					}
				}
				if (hasFish)
				{
					this.DisplayMarker("Fish Marker", "Icon AquariumFish");
				}
			}
			// Continues by recursion, one call per group that needs no wait, so call depth can
			// grow with the number of groups.
			if (!waitingForCount)
			{
				this.mCurrentlyDisplayedIndex++;
				this.UpdateHouseStatus();
			}
		}
		else
		{
			this.mUpdatingHouseStatus = false;
		}
	}

	private void GetMazeItemsHandler(int count)
	{
		// Unsubscribes first, so each count request advances the cursor once.
		NotificationService<int>.RemoveListener("MazeItemCountEvent", new CallbackDelegate<int>(this.GetMazeItemsHandler));
		if (count > 0)
		{
			// Only a house whose maze holds at least one item gets the furnished marker.
			this.DisplayMarker("House Marker", "Icon HomeFurnished");
		}
		this.mCurrentlyDisplayedIndex++;
		this.UpdateHouseStatus();
	}

	protected void OnLoadedTexture(object parent, Texture2D texture, string path)
	{
		ItemBase itemBase = parent as ItemBase;
		if (itemBase != null)
		{
			itemBase.icon = texture;
			this.ShowAnimations(itemBase);
		}
	}

	private void DisplayMarker(string markerName, string markerFace)
	{
		UIWidget gridItem = this.mGrid.FindWidget("Grid Item" + this.mCurrentlyDisplayedIndex, false);
		if (gridItem != null)
		{
			UISubPicture marker = gridItem.AddWidget<UISubPicture>(markerName);
			// Layer 3 places the marker under the count badge; it is a 28-unit square at the same
			// corner.
			marker.layer = 3;
			marker.eventHandling = (uint)UIWidget.EventHandling.None;
			marker.serializable = false;
			marker.region.SetLeft(1f, -28f);
			marker.region.SetRight(1f, 0f);
			marker.region.SetTop(1f, -28f);
			marker.region.SetBottom(1f, 0f);
			marker.SetFace(markerFace, false);
		}
	}

	public void SetCategory(ItemFilterType currentCategory)
	{
		this.category = currentCategory;
	}

	protected virtual void FilterItemsByCategory(object param)
	{
		// Restores the saved position of the chosen category before repopulating. Yard shares the
		// decoration position.
		this.category = (ItemFilterType)param;
		switch (this.category)
		{
		case ItemFilterType.AvatarItem:
		case ItemFilterType.Clothing:
			this.mDisplayIndex = this.mAvatarItemIndex;
			break;
		case ItemFilterType.Decoration:
		case ItemFilterType.Yard:
			this.mDisplayIndex = this.mHomeItemIndex;
			break;
		case ItemFilterType.MazeItem:
			this.mDisplayIndex = this.mMazeItemIndex;
			break;
		case ItemFilterType.HouseCategory:
			this.mDisplayIndex = this.mHouseItemIndex;
			break;
		case ItemFilterType.ConsumableCategory:
			this.mDisplayIndex = this.mConsumableItemIndex;
			break;
		}
		this.RepopulateGrid();
	}

	private void SetupFilterEventDelegate(string eventName, object obj)
	{
		EventDelegate eventDelegate = new EventDelegate();
		eventDelegate.eventName = eventName;
		eventDelegate.callback = new EventDelegate.EvntDelegate(this.FilterItemsByCategory);
		eventDelegate.param = obj;
		EventReceiver.RegisterEvent(eventDelegate);
		this.mEvents.Add(eventDelegate);
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		// Enum.IsDefined is case-sensitive, so only a tag matching a member name exactly registers
		// a filter; anything else goes to the base serializer.
		if (Enum.IsDefined(typeof(ItemFilterType), node.tag))
		{
			ItemFilterType itemFilterType = (ItemFilterType)Enum.Parse(typeof(ItemFilterType), node.tag, true);
			// Maze filters are registered as the house category, so that button shows houses.
			if (itemFilterType == ItemFilterType.MazeItem)
			{
				itemFilterType = ItemFilterType.HouseCategory;
			}
			// The node's string value names the event that triggers this filter.
			this.SetupFilterEventDelegate(node.AsString(), itemFilterType);
		}
		else
		{
			base.OnSerializeFrom(node);
		}
	}

	public virtual void GrowDisplayCapacity(int addition)
	{
		this.mDisplayCapacity += addition;
		// Pulls the window back so it ends at the list end. With 30 groups, index 20 and capacity
		// 12, the end 32 passes 30, so the index becomes 18. With only 5 groups it goes negative
		// and is clamped to 0.
		int lastIndex = this.mDisplayIndex + this.mDisplayCapacity;
		if (lastIndex >= this.mCurrentlyDisplayed.Count)
		{
			this.mDisplayIndex -= lastIndex - this.mCurrentlyDisplayed.Count;
			this.mDisplayIndex = ((this.mDisplayIndex >= 0) ? this.mDisplayIndex : 0);
			switch (this.category)
			{
			case ItemFilterType.AvatarItem:
			case ItemFilterType.Clothing:
				this.mAvatarItemIndex = this.mDisplayIndex;
				break;
			case ItemFilterType.Decoration:
			case ItemFilterType.Yard:
				this.mHomeItemIndex = this.mDisplayIndex;
				break;
			case ItemFilterType.MazeItem:
				this.mMazeItemIndex = this.mDisplayIndex;
				break;
			case ItemFilterType.HouseCategory:
				this.mHouseItemIndex = this.mDisplayIndex;
				break;
			case ItemFilterType.ConsumableCategory:
				this.mConsumableItemIndex = this.mDisplayIndex;
				break;
			}
		}
	}

	protected override void UpdateGrid(object param)
	{
		this.mGrid.AdjustGrid();
		// Only a Vector2 shift moves the window; UpdateGrid(float) always passes one.
		if (param is Vector2)
		{
			switch (this.category)
			{
			case ItemFilterType.AvatarItem:
			case ItemFilterType.Clothing:
				this.mAvatarItemIndex += (int)((Vector2)param).x;
				{
					int lastIndex = this.mAvatarItemIndex + this.mDisplayCapacity;
					if (lastIndex >= this.mCurrentlyDisplayed.Count)
					{
						this.mAvatarItemIndex -= lastIndex - this.mCurrentlyDisplayed.Count;
						this.mAvatarItemIndex = ((this.mAvatarItemIndex >= 0) ? this.mAvatarItemIndex : 0);
					}
					// The grid's displayIndex is read back below, so the stored position follows
					// whatever value the grid keeps.
					this.mGrid.displayIndex = new Vector2(this.mAvatarItemIndex, 0f);
				}
				this.mAvatarItemIndex = (int)this.mGrid.displayIndex.x;
				this.mDisplayIndex = this.mAvatarItemIndex;
				break;
			case ItemFilterType.Decoration:
			case ItemFilterType.Yard:
			{
				this.mHomeItemIndex += (int)((Vector2)param).x;
				int lastIndex = this.mHomeItemIndex + this.mDisplayCapacity;
				if (lastIndex >= this.mCurrentlyDisplayed.Count)
				{
					this.mHomeItemIndex -= lastIndex - this.mCurrentlyDisplayed.Count;
					this.mHomeItemIndex = ((this.mHomeItemIndex >= 0) ? this.mHomeItemIndex : 0);
				}
				this.mGrid.displayIndex = new Vector2(this.mHomeItemIndex, 0f);
				this.mHomeItemIndex = (int)this.mGrid.displayIndex.x;
				this.mDisplayIndex = this.mHomeItemIndex;
				break;
			}
			case ItemFilterType.MazeItem:
			{
				this.mMazeItemIndex += (int)((Vector2)param).x;
				int lastIndex = this.mMazeItemIndex + this.mDisplayCapacity;
                if (lastIndex >= this.mCurrentlyDisplayed.Count)
				{
					this.mMazeItemIndex -= lastIndex - this.mCurrentlyDisplayed.Count;
					this.mMazeItemIndex = ((this.mMazeItemIndex >= 0) ? this.mMazeItemIndex : 0);
				}
				this.mGrid.displayIndex = new Vector2(this.mMazeItemIndex, 0f);
				this.mMazeItemIndex = (int)this.mGrid.displayIndex.x;
				this.mDisplayIndex = this.mMazeItemIndex;
				break;
			}
			case ItemFilterType.HouseCategory:
			{
				this.mHouseItemIndex += (int)((Vector2)param).x;
				int lastIndex = this.mHouseItemIndex + this.mDisplayCapacity;
				if (lastIndex >= this.mCurrentlyDisplayed.Count)
				{
					this.mHouseItemIndex -= lastIndex - this.mCurrentlyDisplayed.Count;
					this.mHouseItemIndex = ((this.mHouseItemIndex >= 0) ? this.mHouseItemIndex : 0);
				}
				this.mGrid.displayIndex = new Vector2(this.mHouseItemIndex, 0f);
				this.mHouseItemIndex = (int)this.mGrid.displayIndex.x;
				this.mDisplayIndex = this.mHouseItemIndex;
				break;
			}
			case ItemFilterType.ConsumableCategory:
			{
				this.mConsumableItemIndex += (int)((Vector2)param).x;
				int lastIndex = this.mConsumableItemIndex + this.mDisplayCapacity;
				if (lastIndex >= this.mCurrentlyDisplayed.Count)
				{
					this.mConsumableItemIndex -= lastIndex - this.mCurrentlyDisplayed.Count;
					this.mConsumableItemIndex = ((this.mConsumableItemIndex >= 0) ? this.mConsumableItemIndex : 0);
				}
				this.mGrid.displayIndex = new Vector2(this.mConsumableItemIndex, 0f);
				this.mConsumableItemIndex = (int)this.mGrid.displayIndex.x;
				this.mDisplayIndex = this.mConsumableItemIndex;
				break;
			}
			}
			// Covers indices mDisplayIndex through mDisplayIndex + mDisplayCapacity inclusive,
			// stopping at the list end and skipping null or empty groups.
			for (int i = this.mDisplayIndex; i <= this.mDisplayIndex + this.mDisplayCapacity; i++)
			{
				if (i >= this.mCurrentlyDisplayed.Count)
				{
					break;
				}
				ItemBase itemBase = null;                
                if (this.mCurrentlyDisplayed[i] != null && this.mCurrentlyDisplayed[i].Count > 0)
				{
					itemBase = this.mCurrentlyDisplayed[i][0];
				}
				else
				{
					continue;
				}
				// Assets are loaded only outside a zone, or for houses anywhere.
				if (!ZoneManager.Instance.isInZone || itemBase.categories.Contains(ItemType.House))
				{
					itemBase.LoadAssets(new List<ItemBase>(), new object[0]);
				}
				UIWidget gridItem = this.mGrid.FindWidget("Grid Item" + i);
				if (gridItem == null)
				{
					continue;
				}
				UIPicture icon = gridItem.FindWidget("InventoryIcon") as UIPicture;
				itemBase.image = icon;
				if (icon == null)
				{
					continue;
				}
				// An icon already loaded gets only its highlight animation; otherwise loading the
				// texture calls OnLoadedTexture, which runs ShowAnimations when it finishes.
				if (icon.texture != null)
				{
					this.ShowAnimations(itemBase);
				}
				else
				{
					// A house uses its exterior image as the icon when it has one.
					if (itemBase.categories.Contains(ItemType.House))
					{
						House houseById = InventoryManager.Instance.GetHouseById(itemBase.playerItem.oid);
						GSFAsset exteriorImage = houseById.GetExteriorImage();
						if (exteriorImage != null)
						{
							itemBase.playerItem.icon = exteriorImage;
						}
					}
					icon.LoadTexture(itemBase.playerItem.icon, new UIPicture.TextureLoaded(this.OnLoadedTexture), itemBase, true);
					// Items that cannot be traded, or that carry attached items, are dimmed to 0.3
					// and get a no-trade overlay inset by 10, but only while the trading UI is
					// open.
					if (!itemBase.playerItem.item.isTradeable || (itemBase.playerItem.attachedItems != null && itemBase.playerItem.attachedItems.Count > 0))
					{
						if (TradingManager.Instance.uiOpen)
						{
							icon.alpha = 0.3f;
							UISubPicture banIcon = gridItem.AddWidget<UISubPicture>("Grid Item Ban");
							banIcon.layer = 4;
							banIcon.eventHandling = (uint)UIWidget.EventHandling.None;
							banIcon.serializable = false;
							banIcon.region.SetLeft(0f, 10f);
							banIcon.region.SetRight(1f, -10f);
							banIcon.region.SetTop(0f, 10f);
							banIcon.region.SetBottom(1f, -10f);
							banIcon.SetFace("Icon Notrade", false);
						}
					}
					if (!string.IsNullOrEmpty(itemBase.OverrideName))
					{
						gridItem.tooltip = itemBase.OverrideName;
					}
					// A loaded localized name overwrites any override tooltip. Without one, the
					// name is fetched for this widget.
					if (string.IsNullOrEmpty(itemBase.playerItem.item.localizedName))
					{
						InventoryManager.LoadLocalizedName(itemBase.playerItem.item, gridItem);
					}
					else
					{
						gridItem.tooltip = itemBase.playerItem.item.localizedName;
					}
				}
			}
		}
	}

	public override void UpdateGrid(float amount)
	{
		this.UpdateGrid(new Vector2(amount, 0f));
	}

	private void OnSparkleEffectLoaded(string path, object texture2d, object param)
	{
		this.SparkleSpriteMap = (texture2d as Texture2D);
	}

	private void OnSmokeEffectLoaded(string path, object texture2d, object param)
	{
		this.SmokeSpriteMap = (texture2d as Texture2D);
	}

	public virtual void DisplayItem(int index)
	{
		// Uses the grid's own displayCapacity, not mDisplayCapacity. The target is centered the
		// same way as in PopulateGridItems, and UpdateGrid(0f) then clamps it to the list end.
		int halfCapacity = this.mGrid.displayCapacity >> 1;
		this.mDisplayIndex = ((index <= halfCapacity) ? 0 : (index - halfCapacity));
		switch (this.category)
		{
		case ItemFilterType.AvatarItem:
		case ItemFilterType.Clothing:
			this.mAvatarItemIndex = this.mDisplayIndex;
			this.mGrid.displayIndex = new Vector2(this.mAvatarItemIndex, 0f);
			break;
		case ItemFilterType.Decoration:
		case ItemFilterType.Yard:
			this.mHomeItemIndex = this.mDisplayIndex;
			this.mGrid.displayIndex = new Vector2(this.mHomeItemIndex, 0f);
			break;
		case ItemFilterType.MazeItem:
			this.mMazeItemIndex = this.mDisplayIndex;
			this.mGrid.displayIndex = new Vector2(this.mMazeItemIndex, 0f);
			break;
		case ItemFilterType.HouseCategory:
			this.mHouseItemIndex = this.mDisplayIndex;
			this.mGrid.displayIndex = new Vector2(this.mHouseItemIndex, 0f);
			break;
		case ItemFilterType.ConsumableCategory:
			this.mConsumableItemIndex = this.mDisplayIndex;
			this.mGrid.displayIndex = new Vector2(this.mConsumableItemIndex, 0f);
			break;
		}
		this.UpdateGrid(0f);
	}

	public void DisplayItem(GSFOID itemOID)
	{
		// Scrolls to the first group whose lead item has this OID; if none matches, it only logs a
		// warning.
		int index = this.getIndexByOID(itemOID);
		if (index > -1)
		{
			this.DisplayItem(index);
			return;
		}
		Debugger.LogWarning(new object[]
		{
			"Could not find item " + itemOID.ToString() + " in inventory grid."
		});
	}

	protected int getIndexByOID(GSFOID itemOID)
	{
		int result = -1;
		// Searches from the front, comparing only each group's first item and skipping empty
		// groups; returns -1 when nothing matches.
		for (int i = 0; i < this.mCurrentlyDisplayed.Count; i++)
		{
			List<ItemBase> list = this.mCurrentlyDisplayed[i];
			if (list.Count < 1)
			{
				continue;
			}
			ItemBase itemBase = list[0];
            if (itemOID == itemBase.playerItem.item.oid)
			{
				result = i;
				break;
			}
		}
		return result;
	}

	protected int getLastIndexByOID(GSFOID itemOID)
	{
		int result = -1;
		// Same match as getIndexByOID, but from the back, so it returns the last matching group.
		for (int i = this.mCurrentlyDisplayed.Count - 1; i >= 0; i--)
		{
			List<ItemBase> list = this.mCurrentlyDisplayed[i];
			if (list.Count < 1)
			{
				continue;
			}
			ItemBase itemBase = list[0];
            if (itemOID == itemBase.playerItem.item.oid)
			{
				result = i;
				break;
			}
		}
		return result;
	}
}
