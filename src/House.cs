/*
 * Makes a house item whose shown model, icon and interior follow how many upgrade items are
 * attached to it, and which holds decoration child items on numbered mounts in that model.
 * LoadAssets first counts the applied upgrades into currentStage, then loads a text tree whose
 * "stage_N", "exterioricon_N", "interioricon_N" and "interior_N" entries fill the per-stage
 * dictionaries, and then loads the model for the current stage before the base load continues.
 * currentStage is the key into all of those dictionaries, and the next upgrade is always
 * currentStage + 1. Buying an upgrade chains a purchase, an effect load, a next-model load and a
 * delayed swap of the placed model's children, and ends with an "UpgradeCompleted" notification.
 * Selling chains a detach, one sell-info request per upgrade and a buy-back purchase.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.Object;

public class House : ItemBehaviour
{
	/// <summary>
	/// Count of distinct attached upgrades, set by ProcessUpgrades and then clamped by ParseStages
	/// to a stage that has a model (or 0).
	/// </summary>
	private int currentStage;
	/// <summary>
	/// Stage number to prefab asset, taken from "stage_N" tags matched against the "Prefab_Unity3D"
	/// assets.
	/// </summary>
	private Dictionary<int, GSFAsset> stagesAsset = new Dictionary<int, GSFAsset>();
	/// <summary>
	/// Stage number to exterior icon, taken from "exterioricon_N" tags matched against the "Images"
	/// assets.
	/// </summary>
	private Dictionary<int, GSFAsset> iconsAsset = new Dictionary<int, GSFAsset>();
	private Dictionary<int, GSFAsset> interiorIconsAsset = new Dictionary<int, GSFAsset>();
	/// <summary>
	/// Stage number to the interior name that SetDoorTrigger hands to the door as its override.
	/// </summary>
	private Dictionary<int, string> interiorNames = new Dictionary<int, string>();
	/// <summary>
	/// Store items offered as upgrades; stays null until the store response arrives, and its first
	/// entry is the one bought next.
	/// </summary>
	private List<GSFStoreItem> mAvailableUpgrades;
	/// <summary>
	/// Attached upgrade items, kept free of duplicate oids by ProcessUpgrades; after that its count
	/// equals currentStage.
	/// </summary>
	private List<GSFPlayerItem> mAppliedUpgrades = new List<GSFPlayerItem>();
	public bool isSold = false;
	/// <summary>
	/// Sell-info store entries gathered one response at a time; DoSellUpgrades runs once this holds
	/// as many entries as mAppliedUpgrades.
	/// </summary>
	private List<GSFStoreItem> mBuybackUpgrades = new List<GSFStoreItem>();

	#region ChildItem

	/// <summary>
	/// Child items whose template had not loaded when PlaceChildItems ran; CheckWaitingChildItems
	/// places them later.
	/// </summary>
	private List<ItemBase> mWaitingItems = new List<ItemBase>();
	/// <summary>
	/// Mount ordinal to decoration object under the placed model, rebuilt by FindMounts.
	/// </summary>
	private Dictionary<int, GameObject> mounts = new Dictionary<int, GameObject>();

	#endregion

	/// <summary>
	/// Chooses the HomeExtension scene instead of the House scene for the door.
	/// </summary>
	private bool interiorIsOutdoors = false;
	/// <summary>
	/// Interior name for the current stage; stays empty when no "interior_N" entry matches.
	/// </summary>
	private string interiorToUse = string.Empty;
	/// <summary>
	/// Effect prefab for an upgrade; null when the effect bundle failed to load, in which case no
	/// effect is spawned.
	/// </summary>
	private GameObject mUpgradeObj;

	public House(ItemBase item)
		: base(item)
	{
		notStackableDisplay = true;
		categories.Add(ItemType.House);
	}

	public bool HasWaitingItems { get { return mWaitingItems.Count > 0; } }

	public List<GSFPlayerItem> AppliedUpgrades { get { return mAppliedUpgrades; } }

	public bool InteriorIsOudoors { get { return interiorIsOutdoors; } }

	// next upgrade
	public GSFStoreItem NextUpgradeItem
	{
		// Returns null while the store list has not arrived or is empty; otherwise each read
		// returns the same first entry.
		get
		{
			if (this.mAvailableUpgrades == null || this.mAvailableUpgrades.Count <= 0)
                return null;

            return mAvailableUpgrades[0];
		}
	}

	/// <summary>
	/// Looks at the store list, unlike CanUpgrade, which looks at the parsed stage models.
	/// </summary>
	public bool HasUpgrades()
	{
		return this.mAvailableUpgrades != null && mAvailableUpgrades.Count > 0;
	}

	/// <summary>
	/// For example, at stage 2 this is true only if a "stage_3" entry was matched to a prefab.
	/// </summary>
	public bool CanUpgrade()
	{
		return stagesAsset.ContainsKey(currentStage + 1);
	}

	/// <summary>
	/// Returns null when the current stage has no exterior icon.
	/// </summary>
	public GSFAsset GetExteriorImage()
	{
		GSFAsset image = null;
		if (iconsAsset.ContainsKey(currentStage))
			image = iconsAsset[currentStage];
		return image;
	}

	/// <summary>
	/// The upgrade getters below look up stage currentStage + 1 and return null when that stage has
	/// no entry.
	/// </summary>
	public GSFAsset GetUpgradeExteriorImage()
	{
		GSFAsset image = null;
		if (iconsAsset.ContainsKey(currentStage + 1))
			image = iconsAsset[currentStage + 1];
		return image;
	}
	
	public GSFAsset GetUpgradeInteriorImage()
	{
		GSFAsset image = null;
		if (interiorIconsAsset.ContainsKey(currentStage + 1))
			image = interiorIconsAsset[currentStage + 1];
		return image;
	}

	public GSFAsset GetUpgrade3DModel()
	{
		GSFAsset _3DModel = null;
		if (stagesAsset.ContainsKey(currentStage + 1))
			_3DModel = stagesAsset[currentStage + 1];
		return _3DModel;
	}

	/// <summary>
	/// Only the template counts here, so the placeholder template set on load errors also reports
	/// loaded.
	/// </summary>
	public override bool AreAssetsLoaded
	{
		get { return itemTemplate != null; }
	}

	/// <summary>
	/// Ids still waiting to be detached; null when no removal is in progress.
	/// </summary>
	public List<GSFOID> detachItemList { get { return mDetachItemList; } }

	/// <summary>
	/// ProcessUpgrades must run before the text load so that ParseStages and ProcessAttachments see
	/// the right stage. Callers and parameters are merged into one object for the callback and
	/// split again in PlayerItemCallback.
	/// </summary>
	public override void LoadAssets(List<ItemBase> callers, params object[] parameters)
	{
		if (playerItem.item.assetMap != null && playerItem.item.assetMap.ContainsKey("Text"))
		{
			ProcessUpgrades();
			DownloadManager.LoadAsset(playerItem.item.assetMap["Text"][0], ItemDataCallback, typeof(TreeNode),
				MergeParameters(callers, parameters));
		}
		else
		{
			base.LoadAssets(callers, parameters);
		}
	}

	/// <summary>
	/// The base handler always runs first. An open world shop refuses the drop, an open trading UI
	/// keeps the base result, and any other drop wires the door and places the children.
	/// </summary>
	public override bool OnItemDropOutside(UIWidget widget)
	{
		var result = base.OnItemDropOutside(widget);

		// if you are at the world shop dont drop
		if (USWorldShopManager.Instance.worldShopOpen)
		{
			return false;
		}

		// if you are in trading mode do not drop
		if (TradingManager.Instance.uiOpen)
		{
			return result;
		}

		SetDoorTrigger();
		PlaceChildItems();

		return true;
	}

	#region ItemRemoval

	/// <summary>
	/// With no maze under this house the items are removed at once. Otherwise the handler is
	/// subscribed before the count is requested, so that the count event reaches
	/// GetMazeItemsHandler, which asks for confirmation.
	/// </summary>
	public void ConfirmRemoveItems()
	{
		GSFPlayerMaze maze = ZoneManager.Instance.GetPlayerMaze(ZoneManager.Instance.GetMazeOidByParentOid(playerItem.oid));
		if (maze == null)
		{
			this.RemoveAttachedItems();
		}
		else
		{
			NotificationService<int>.AddListener("MazeItemCountEvent", GetMazeItemsHandler);
			MazeManager.Instance.GetMazeItemsCount(maze.oid, maze.playerId);
		}
	}

	// ids of the attached items still waiting to be detached
	private List<GSFOID> mDetachItemList;

	// event handler, see comment around mDetachItemList decleration
	private void HandleDetachedItem(GSFOID param)
	{
		// A null list means no removal is running, so the stale subscription is dropped and the
		// event is ignored.
		if (mDetachItemList == null)
		{
			NotificationService<GSFOID>.RemoveListener("DetachedItem", HandleDetachedItem);
			return;
		}

		// detach this one
		mDetachItemList.Remove(param);

		// see if we still have items to remove
		if (mDetachItemList.Count == 0)
		{
			// no items remaining
			mDetachItemList = null;

			// unhook event notification
			NotificationService<GSFOID>.RemoveListener("DetachedItem", HandleDetachedItem);

			// refresh anything as needed
			EmptyHomeOutdoorModel.EmptyInsideMazeItemsUpdateInventory(ZoneManager.Instance.GetPlayerMaze(ZoneManager.Instance.GetMazeOidByParentOid(this.playerItem.oid)), true);
		}
		else
		{
			// more items remaining, remove next one
			MazeManager.Instance.RemoveMazeItem(mDetachItemList[0]);
		}
	}

	/// <summary>
	/// Removal runs one item at a time: the first id is requested here, and each "DetachedItem"
	/// event in HandleDetachedItem requests the next one until the list is empty. Upgrades stay
	/// attached.
	/// </summary>
	public void RemoveAttachedItems()
	{
		if (base.playerItem != null)
		{
			if (base.playerItem.attachedItems != null)
			{
				// initial the item detach list
				if (mDetachItemList == null)
				{
					mDetachItemList = new List<GSFOID>();
				}

				// move all items attached to the inventory list
				var count = base.playerItem.attachedItems.Count;

				// Walking backwards puts the last attached item first in the detach list, so it is
				// removed first.
				for (int i = count - 1; i >= 0; i--)
				{
					var playerItem = base.playerItem.attachedItems[i];

					// dont remove upgrades!
					if (IsUpgrade(playerItem))
						continue;

					var item = InventoryManager.Instance.GetItemById(playerItem.oid);
					InventoryManager.Instance.AddToInventoryList(item);

					// add the item ID to the detach list
					mDetachItemList.Add(playerItem.oid);
				}

				// any items to remove?
				if (mDetachItemList.Count > 0)
				{
					// request the first one
					NotificationService<GSFOID>.AddListener("DetachedItem", HandleDetachedItem);
					// Only one removal request is outstanding at a time; HandleDetachedItem sends
					// the rest.
					MazeManager.Instance.RemoveMazeItem(mDetachItemList[0]);

				}
			}
		}
	}

	/// <summary>
	/// Unsubscribes first, so it handles one count per ConfirmRemoveItems call. A count of zero
	/// shows nothing and removes nothing.
	/// </summary>
	private void GetMazeItemsHandler(int count)
	{
		NotificationService<int>.RemoveListener("MazeItemCountEvent", GetMazeItemsHandler);

		if (count > 0)
		{
			ConfirmMessage alert = (ConfirmMessage) MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Empty House?", Localization.Instance.Get("LOC_Empty_House"));
			alert.ConfigureConfirmButton(onClickCallback, Localization.Instance.Get("LOC_Yes"));
			alert.ConfigureCancelButton(onCloseCallback, Localization.Instance.Get("LOC_No"));
		}			
	}

	/// <summary>
	/// "Yes" starts the removal chain; "No" does nothing.
	/// </summary>
	private void onClickCallback()
	{
		RemoveAttachedItems();
	}
	private void onCloseCallback() { }

	#endregion

	#region Door

	/// <summary>
	/// Reruns after every drop, scene add and stage change, because ApplyNextStage replaces the
	/// model's children and with them the door and port points.
	/// </summary>
	private void SetDoorTrigger()
	{
		if (placeableObject != null)
		{
			LoadMazeScene door = placeableObject.GetComponentInChildren<LoadMazeScene>();
			if (door != null)
			{
				door.scene = interiorIsOutdoors ? LoadMazeScene.SceneName.HomeExtension : LoadMazeScene.SceneName.House;
				door.mazeoid = ZoneManager.Instance.GetMazeOidByParentOid(playerItem.oid);
				door.InteriorOverride = interiorToUse;
			 
				// Unity reports trigger contacts only when one of the colliders has a Rigidbody.
				// Kinematic with no gravity keeps the door from being moved by physics.
				Rigidbody gameObjectRigidbody = door.gameObject.GetComponent<Rigidbody>();
				if (gameObjectRigidbody == null)
				{
					gameObjectRigidbody = door.gameObject.AddComponent<Rigidbody>();
				}
				gameObjectRigidbody.isKinematic = true;
				gameObjectRigidbody.useGravity = false;
			}

			// Port naming convention is "PORT_MAZEID"
			List<GameObject> portPoints = ObjectIdentifier.GetObjectsOfTypeInChildren(ObjectIdentifier.ObjectType.PortPoint, placeableObject);
			foreach (GameObject portPoint in portPoints)
			{
				// Every port point under the model gets the same name, built from this house's
				// maze oid.
				portPoint.name = "PORT_"+ZoneManager.Instance.GetMazeOidByParentOid(playerItem.oid).ToString();
			}
		}
		else
		{
			Debug.Log("SetDoorTrigger placeable object is null");
		}
		 
	}
	#endregion
	 

	#region Upgrades
	
	/// <summary>
	/// The upgrade name is set first, then the door and mounts are prepared from the placed model,
	/// and last the store list is requested.
	/// </summary>
	public override void OnAddedToScene(params object[] parameters)
	{
		base.OnAddedToScene(parameters);
		
		CalculateUpgradeName();

		SetDoorTrigger();
		PlaceChildItems();
		UpdateUpgradeItems();
	}

	/// <summary>
	/// Places at most one ready item per call and then breaks. Removing from the list inside the
	/// foreach would otherwise break the enumeration, so the list drains only over repeated calls,
	/// and items whose template is still null stay in it.
	/// </summary>
	public void CheckWaitingChildItems()
	{
		if (!HasWaitingItems)
			return;

		// child items dont show in the scene until they get their template which is a secondary load from the item
		foreach (ItemBase waitingItem in mWaitingItems)
		{
			if (waitingItem.itemTemplate != null && waitingItem.playerItem != null)
			{
				// place them
				if (mounts.ContainsKey(waitingItem.playerItem.ordinal))
				{
					GameObject mount = mounts[waitingItem.playerItem.ordinal];
					if (mount != null && mount.transform != null)
					{
						if (waitingItem.playerItem.inventoryPosition == null ||
							waitingItem.playerItem.inventoryPosition.objectPosition == null)
						{
							waitingItem.playerItem.inventoryPosition = new GSFInventoryPosition();
							waitingItem.playerItem.inventoryPosition.objectPosition = new GSFObjectPosition();
						}
						
						// Positions are stored as whole thousandths, truncated toward zero: a
						// mount at x = 1.2345 is saved as 1234.
						waitingItem.playerItem.inventoryPosition.objectPosition.x = (int)(mount.transform.position.x * 1000);
						waitingItem.playerItem.inventoryPosition.objectPosition.y = (int)(mount.transform.position.y * 1000);
						waitingItem.playerItem.inventoryPosition.objectPosition.z = (int)(mount.transform.position.z * 1000);
						// The rotation is stored as the text form of the quaternion.
						waitingItem.playerItem.inventoryPosition.rotation = mount.transform.rotation.ToString();

						// if remove is false the item is getting a new oid and it creates a problem with the event handler.
						waitingItem.AddToScene(true, new List<ItemBase>());

						USDecoration decoration = mount.GetComponent<USDecoration>();
						if (decoration != null)
						{
							decoration.SetOccupied(true);
						}
						
						if (waitingItem.placeableObject != null)
						{
							PlaceableMazeItem.AttachItem(placeableObject, waitingItem.placeableObject);
						}
					}
				}
				else
				{
					// should never be here.
					Debug.LogError(
						"The saved ordinal did not match any mount, putting the item back in the inventory");
					// The item goes back to the inventory and out of the maze, and it still leaves
					// the waiting list below.
					InventoryManager.Instance.AddToInventoryList(waitingItem);
					MazeManager.Instance.RemoveMazeItem(waitingItem.playerItem.oid);
				}

				mWaitingItems.Remove(waitingItem);
				break;
			}
		}
	}

	/// <summary>
	/// Only marks as occupied the mounts whose ordinal matches an attached item found in the
	/// inventory; nothing is positioned or added to the scene.
	/// </summary>
	public void HideDefaultChildItems()
	{
        FindMounts();

		if (base.playerItem != null && base.playerItem.attachedItems != null)
		{
			foreach (GSFPlayerItem childPlayerItem in base.playerItem.attachedItems)
			{
				var childItem = InventoryManager.Instance.GetItemById(childPlayerItem.oid);
				if (childItem != null && childItem.playerItem != null)
				{
					if (mounts.ContainsKey(childItem.playerItem.ordinal))
					{
						GameObject mount = mounts[childItem.playerItem.ordinal];
						if (mount != null)
						{
							USDecoration decoration = mount.GetComponent<USDecoration>();
							if (decoration != null)
							{
								decoration.SetOccupied(true);
							}
						}
					}
				}
			}
		}
	}


	/// <summary>
	/// Every mount is first marked free, and then the mounts that get an item are marked occupied
	/// again. Each attached item found in the inventory either waits for its template, is placed on
	/// the mount with its ordinal, or is sent back to the inventory when no mount has that ordinal.
	/// </summary>
	private void PlaceChildItems()
	{
		FindMounts();
		foreach (KeyValuePair<int, GameObject> mountPair in mounts)
		{
			GameObject mount = mountPair.Value;
            if (mount != null)
			{
				USDecoration decoration = mount.GetComponent<USDecoration>();
				if (decoration != null)
				{
					decoration.SetOccupied(false);
				}
			}
		}

		if (base.playerItem != null && base.playerItem.attachedItems != null)
		{
			foreach (GSFPlayerItem childPlayerItem in base.playerItem.attachedItems)
			{
				var childItem = InventoryManager.Instance.GetItemById(childPlayerItem.oid);
				if (childItem != null && childItem.playerItem != null)
				{
					// These items are finished later by CheckWaitingChildItems once their template
					// is set.
					if (childItem.itemTemplate == null)
					{
						// for some items they are not automatically loaded at this point
						mWaitingItems.Add(childItem);
                    }
					else if (mounts.ContainsKey(childItem.playerItem.ordinal))
					{
						GameObject mount = mounts[childItem.playerItem.ordinal];
						if (mount != null && mount.transform != null)
						{
							if (childItem.playerItem.inventoryPosition == null ||
								childItem.playerItem.inventoryPosition.objectPosition == null)
							{
								childItem.playerItem.inventoryPosition = new GSFInventoryPosition();
								childItem.playerItem.inventoryPosition.objectPosition = new GSFObjectPosition();
							}

							childItem.playerItem.inventoryPosition.objectPosition.x = (int)(mount.transform.position.x * 1000);
							childItem.playerItem.inventoryPosition.objectPosition.y = (int)(mount.transform.position.y * 1000);
							childItem.playerItem.inventoryPosition.objectPosition.z = (int)(mount.transform.position.z * 1000);
							childItem.playerItem.inventoryPosition.rotation = mount.transform.rotation.ToString();

							// if remove is false the item is getting a new oid and it creates a problem with the event handler.
							childItem.AddToScene(true, new List<ItemBase>());

							USDecoration decoration = mount.GetComponent<USDecoration>();
							if (decoration != null)
							{
								decoration.SetOccupied(true);
							}

							if (childItem.placeableObject != null)
							{
								PlaceableMazeItem.AttachItem(placeableObject, childItem.placeableObject);
							}
						}
					}
					else
					{
						// should never be here.
						Debug.LogError(
							"The saved ordinal did not match any mount, putting the item back in the inventory");
						InventoryManager.Instance.AddToInventoryList(childItem);
						MazeManager.Instance.RemoveMazeItem(childPlayerItem.oid);
					}
				}
			}
		}
	}

	/// <summary>
	/// Asks only for the local player's own yard and only for an unsold house. The store list is
	/// requested once, and later calls do nothing while mAvailableUpgrades is non-null.
	/// </summary>
	private void UpdateUpgradeItems()
	{
		if (playerItem == null || isSold || ZoneManager.Instance.yardPlayerId != ClientManager.Instance.player.oid)
			return;

		if (this.mAvailableUpgrades == null)
		{
			ClientManager.Instance.UserServiceCall(297, new GSFGetStoreItemsSvc.GSFRequest(playerItem.oid, null, 8, null), ListStoreInventoryResponseHandler, ErrorHandler);
		}
	}

	/// <summary>
	/// A null body leaves mAvailableUpgrades null, so the next UpdateUpgradeItems call asks again.
	/// </summary>
	private void ListStoreInventoryResponseHandler(GSFSession session, GSFResponseMessage pResponse,
		GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetStoreItemsSvc.GSFResponse resp = (GSFGetStoreItemsSvc.GSFResponse)pResponse.Body;
		if (resp == null)
		{
			Debug.LogError("Store inventory server response is NULL");
			return;
		}

		this.mAvailableUpgrades = resp.storeItems;
	}

	/// <summary>
	/// Replaces the whole buy-back list with the response's store items.
	/// </summary>
	private void ListAllStoreInventoryResponseHandler(GSFSession session, GSFResponseMessage pResponse,
		GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetAllStoreItemsSvc.GSFResponse resp = (GSFGetAllStoreItemsSvc.GSFResponse)pResponse.Body;
		if (resp == null)
		{
			Debug.LogError("Store inventory server response is NULL");
			return;
		}

		this.mBuybackUpgrades = resp.storeItems;
	}

	/// <summary>
	/// Sends a false "UpgradeCompleted" so that anything waiting on the purchase is released, then
	/// logs the error.
	/// </summary>
	protected void UpgradeErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request,
	 params object[] viewContext)
	{
		NotificationService<bool>.Notify("UpgradeCompleted", false);
		ErrorHandler(session, response, request);
	}

	/// <summary>
	/// Only logs; no state is changed.
	/// </summary>
	protected void ErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request,
		 params object[] viewContext)
	{
		Debugger.LogError(GSFErrorMessageHelper.GetErrorResponseMessage(response));
	}

	/// <summary>
	/// Each entry of the "Maps" group goes to SavePrices; a response without that group records
	/// nothing.
	/// </summary>
	private void GetPrices(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
		 params object[] viewContext)
	{
		GSFGetRuleInstanceInfoSvc.GSFResponse resp = (GSFGetRuleInstanceInfoSvc.GSFResponse)response.Body;
		if (resp.property.childrenGroup.ContainsKey("Maps"))
		{
			List<GSFRuleProperty> maps = resp.property.childrenGroup["Maps"];
			foreach (GSFRuleProperty map in maps)
			{
				SavePrices(map);
			}
		}
	}

	/// <summary>
	/// For each child, "AwardSet" reads the count and template from the first entry of each group,
	/// and "RuleSet" reads the expression. A later group overwrites an earlier one. Only money
	/// awards are stored, keyed by the expression; on a duplicate the first price is kept and the
	/// duplicate is logged.
	/// </summary>
	private void SavePrices(GSFRuleProperty awardRuleMap)
	{
		string amount = string.Empty;
		string itemType = string.Empty;
		string hierarchy = string.Empty;

		foreach (KeyValuePair<String, List<GSFRuleProperty>> pair in awardRuleMap.childrenGroup)
		{
			foreach (GSFRuleProperty item in pair.Value)
			{
				foreach (String component in item.components)
				{
					switch (component)
					{
						case "AwardSet":
							foreach (KeyValuePair<string, List<GSFRuleProperty>> awardSet in item.childrenGroup)
							{
								if (awardSet.Value.Count > 0)
								{
									amount = awardSet.Value[0].properties["Count"];
									itemType = awardSet.Value[0].properties["GameEventableTemplates"];
								}
							}
							break;
						case "RuleSet":
							foreach (KeyValuePair<string, List<GSFRuleProperty>> ruleSet in item.childrenGroup)
							{
								if (ruleSet.Value.Count > 0)
								{
									hierarchy = ruleSet.Value[0].properties["Expression"];
								}
							}
							break;
					}
				}
			}
		}

		if (itemType.Contains("Counter.Points.Money"))
		{
			if (!upgradesInfo.ContainsKey(hierarchy))
			{
				upgradesInfo.Add(hierarchy, amount);
			}
			else
			{
				Debug.LogError("Duplicate hierarchy " + hierarchy + " for house " + this.name);
			}
		}
	}

	private void GetNextAvailableUpgrade(GSFSession session, GSFResponseMessage response, GSFRequestMessage request,
		 params object[] viewContext) {}

	#endregion

	#region ShopUpgrade

	/// <summary>
	/// The target stage must have a model, or a warning and a false "UpgradeCompleted" are sent.
	/// Otherwise the first store item is bought once at its listed price. mAvailableUpgrades must
	/// already be loaded, since NextUpgradeItem is read directly.
	/// </summary>
	public override void OnItemUpgrade(Upgrade upgrade)
	{
		int itemIndex = currentStage + 1;
		if (!stagesAsset.ContainsKey(itemIndex))
		{
			MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.TimedWarning, "Invalid drop", "LOC_No more upgrades possible");
			NotificationService<bool>.Notify("UpgradeCompleted", false);//no more upgrades
		}
		else
		{
			List<GSFStoreItem> items = new List<GSFStoreItem>();

			NextUpgradeItem.requestedQuantity = 1;
			NextUpgradeItem.requestedPrice = NextUpgradeItem.price;

			items.Add(NextUpgradeItem);
			ClientManager.Instance.UserServiceCall(158, new GSFPurchaseItemsSvc.GSFRequest(playerItem.oid, items), ProductItemTransactionResponseHandler, UpgradeErrorHandler);
		}
	}

	/// <summary>
	/// Codes 163 and 164 and any short return count mean failure; every other code counts as
	/// success. On success the applied list is cleared and the shop sells the house's current item.
	/// </summary>
	private void ProductItemSellTransactionResponseHandler(GSFSession session, GSFResponseMessage pResponse,
		 GSFRequestMessage request, params object[] viewContext)
	{
		GSFPurchaseItemsSvc.GSFResponse resp = (GSFPurchaseItemsSvc.GSFResponse)pResponse.Body;

		GSFPurchaseItemsSvc.GSFRequest req = (GSFPurchaseItemsSvc.GSFRequest)request.Body;

		bool success = true;
		switch (resp.purchaseResponse)
		{
			case 163:
				Debugger.LogError("Error selling item: INVALID_PURCHASES");
				success = false;
				break;
			case 164:
				Debugger.LogError("Error selling item: INSUFFICIENT_FUNDS");
				success = false;
				break;
			default:
				success = true;
				break;
		}

		if (resp.returnedPlayerItems.Count < req.items.Count)
		{
			Debugger.LogError("Error selling item(s): Not all items sold");
			success = false;
		}

		if (success)
		{
			Debug.LogWarning("Sold upgrades!");
			mAppliedUpgrades.Clear();

			ShopManager.Instance.SellCurrentItem(false);
		}
	}

	/// <summary>
	/// itemIndex is captured before currentStage changes; it is passed as the load parameter so
	/// that OnAssetLoaded fetches the right stage model. The "UpgradeCompleted" true comes later,
	/// from ApplyNextStage.
	/// </summary>
	private void ProductItemTransactionResponseHandler(GSFSession session, GSFResponseMessage pResponse,
		GSFRequestMessage request, params object[] viewContext)
	{
		GSFPurchaseItemsSvc.GSFResponse resp = (GSFPurchaseItemsSvc.GSFResponse)pResponse.Body;
		GSFPurchaseItemsSvc.GSFRequest req = (GSFPurchaseItemsSvc.GSFRequest)request.Body;

		int itemIndex = currentStage + 1;
		bool success = true;
		switch (resp.purchaseResponse)
		{
			case 163:
				Debugger.LogError("Error purchasing item: INVALID_PURCHASES");
				success = false;
				break;
			case 164:
				Debugger.LogError("Error purchasing item: INSUFFICIENT_FUNDS");
				success = false;
				break;
			default:
				success = true;
				break;
		}

		if (resp.purchasedPlayerItems.Count < req.items.Count)
		{
			Debugger.LogError("Error purchasing item(s): Not all items received");
			success = false;
		}

		if (success)
		{
			PlayerStatsUpdater.Instance.GetPlayerStats();
			DownloadManager.LoadAsset("UpgradeEffect.unity3d", 0, OnAssetLoaded, typeof(GameObject), itemIndex, false, false, false, null, UpgradeErrorCallback);
			 
			// Walks down to the nearest stage with an icon. With icons for stages 0 and 2, buying
			// stage 3 uses icon 2; with no icon at or below the index, the icon stays as it is.
			int prevIndex = itemIndex;
			while (!iconsAsset.ContainsKey(prevIndex))
			{
				prevIndex--;
				if (prevIndex == -1)
					break;
			}

			if (prevIndex != -1)
				base.playerItem.icon = iconsAsset[prevIndex];

			currentStage = itemIndex;
			if (interiorNames.ContainsKey(currentStage))
				interiorToUse = interiorNames[currentStage];
			SetDoorTrigger();
			foreach (GSFPlayerItem purchasedItem in resp.purchasedPlayerItems)
			{
				if (mAppliedUpgrades.Count < currentStage)
					mAppliedUpgrades.Add(purchasedItem);
				// Each upgrade is attached at ordinal 100 + stage, so stage 3 uses 103. The
				// applied list grows only while it is shorter than currentStage.
				ClientManager.Instance.UserServiceCall(519, new GSFAttachSingleItemSvc.GSFRequest(playerItem.oid, purchasedItem.oid, 100 + this.currentStage), AttachSingleItemResponseHandler, ErrorHandler);
			}
		}
		else
		{
			NotificationService<bool>.Notify("UpgradeCompleted", false);
		}

		UpdateUpgradeItems();
	}

    private void AttachSingleItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
    {
    }

    /// <summary>
    /// Without a placed object the previous map is kept. When ordinals repeat, the first decoration
    /// found wins, and inactive decorations are skipped by GetComponentsInChildren.
    /// </summary>
    private void FindMounts()
    {
        if (placeableObject != null)
        {
            mounts.Clear();
            USDecoration[] decorations = placeableObject.GetComponentsInChildren<USDecoration>();
            foreach (USDecoration decoration in decorations)
            {
                if (!mounts.ContainsKey(decoration.ordinal))
                {
                    mounts.Add(decoration.ordinal, decoration.gameObject);
                }
            }
        }
    }

	#endregion

	#region load

	/// <summary>
	/// On a missing tree a placeholder template is set and the method returns without calling
	/// PlayerItemCallback, so the base load does not continue. Tags are matched case-insensitively,
	/// and unknown tags are ignored.
	/// </summary>
	private void ItemDataCallback(string path, object treenode, object param)
	{
		if (treenode == null || (treenode as TreeNode).children == null)
		{
			// Report to Google Analytics that an error happened.
 
			BIManager.Instance.SendExceptionGoogleAnalytics("House::ItemDataCallback", new Exception("Cannot get treenode"), false);

			// Just creating an empty game object here to avoid a crash. Ofcourse, this would not be a valid, displayable
			// item in the world since it has no model and no icon. 
                        itemTemplate = new GameObject("House:ERROR"); 		

			return;
		}

		foreach (TreeNode node in (treenode as TreeNode).children)
		{
			switch (node.tag.ToLower())
			{
				case "name":
					name = node.AsString();
					break;
				case "stages":
					ParseStages(node);
					break;
				case "interiorisoutdoors":
					interiorIsOutdoors = node.AsBool();
					break;
			}
		}

		ProcessAttachments(param);
	}

	/// <summary>
	/// In the first pass, matches is never reset, and the currentStage increments are discarded by
	/// the reset below. The second pass removes duplicate oids and counts them. For example,
	/// attached [U1, D, U2] with applied [U1, U2] first grows to [U1, U2, U1, U2] and then shrinks
	/// back to [U1, U2], giving stage 2.
	/// </summary>
	private void ProcessUpgrades()
	{
		if (playerItem != null && playerItem.attachedItems != null)
		{
			int matches = 0;
			foreach (GSFPlayerItem childPlayerItem in playerItem.attachedItems)
			{
				if (IsUpgrade(childPlayerItem))
				{
					// it is an upgrade
					foreach (GSFPlayerItem upgradePlayerItem in mAppliedUpgrades)
					{
						if (upgradePlayerItem.oid == childPlayerItem.oid)
							matches++;
					}

					// catch any applied upgrades
					if (matches < playerItem.attachedItems.Count)
					{
						currentStage++;
						mAppliedUpgrades.Add(childPlayerItem);
					}
				}
			}

			// go through again to recalculate current stage!
			currentStage = 0;
			// Keeps the first occurrence of each oid, in order.
			var newApplied = new List<GSFPlayerItem>();
			foreach (GSFPlayerItem upgradePlayerItem in mAppliedUpgrades)
			{
				bool found = false;
				foreach (GSFPlayerItem item in newApplied)
				{
					if (item.oid == upgradePlayerItem.oid)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					newApplied.Add(upgradePlayerItem);
					currentStage++;
				}
			}
			mAppliedUpgrades.Clear();
			mAppliedUpgrades.AddRange(newApplied);
		}
	}

	// param is passed through to the completion callback
	private void ProcessAttachments( object param )
	{
		// Non-upgrade children get their assets loaded, built from the player item when the
		// inventory lacks them. Whenever attachedItems exists the current stage model is loaded;
		// otherwise PlayerItemCallback runs with no model, so the base load still continues.
		bool usingStages = false;

		if (playerItem != null && playerItem.attachedItems != null)
		{
			foreach (GSFPlayerItem childPlayerItem in playerItem.attachedItems)
			{
				// any item that is not an upgrade must be a child item, other items of "special" categories do not get laoded
				// with this method, only items that live in the Store module proper
				if (!IsUpgrade(childPlayerItem))
				{
					ItemBase itemBase = InventoryManager.Instance.GetItemById(childPlayerItem.oid);

					if (itemBase == null)
					{
						itemBase = InventoryManager.Instance.BuildGSFItem(childPlayerItem, false);
					}
					else
					{
						itemBase.playerItem = childPlayerItem;
					}

					itemBase.LoadAssets(new List<ItemBase>());
				}
			}

			//
			// Can only have 1 upgrade at a time so we will use it for visual representation
			//
			{
				// stagesAsset must hold currentStage here, since the indexer is used without a key
				// check.
				usingStages = true;
				DownloadManager.LoadAsset(stagesAsset[currentStage], PlayerItemCallback, typeof(GameObject), param, true, false, ErrorCallback);

				if (iconsAsset.ContainsKey(currentStage))
				{
					this.playerItem.icon = iconsAsset[currentStage];
					if (image != null)
					{
						image.LoadTexture(this.playerItem.icon);
					}
				}
			}
		}

		if (!usingStages)
		{
			PlayerItemCallback(null, null, param);
		}

		UpdateUpgradeItems();
	}

	/// <summary>
	/// int.Parse throws when a tag suffix is not a number. A prefab matches with or without the
	/// ".unity3d" suffix, and a later tag for the same stage overwrites an earlier one.
	/// </summary>
	private void ParseStages(TreeNode treenode)
	{
		foreach (TreeNode node in treenode.children)
		{
			string stage = node.tag.ToLower();
			if (stage.StartsWith("stage_"))
			{
				int stageNumber = int.Parse(stage.Substring("stage_".Length));
				if (playerItem.item.assetMap.ContainsKey("Prefab_Unity3D"))
				{
					foreach (GSFAsset asset in playerItem.item.assetMap["Prefab_Unity3D"])
					{
						if ((asset.resName == node.AsString() || asset.resName == (node.AsString() + ".unity3d")))
						{
							stagesAsset[stageNumber] = asset;
							break;
						}
					}
				}
			}
			else if (stage.StartsWith("exterioricon_"))
			{
				int stageNumber = int.Parse(stage.Substring("exterioricon_".Length));
				var gsfAssetName = node.AsString();
				if (playerItem.item.assetMap.ContainsKey("Images"))
				{
					foreach (GSFAsset asset in playerItem.item.assetMap["Images"])
					{
						if (asset.resName == gsfAssetName)
						{
							iconsAsset[stageNumber] = asset;
							break;
						}
					}
				}
			}
			else if (stage.StartsWith("interioricon_"))
			{
				int stageNumber = int.Parse(stage.Substring("interioricon_".Length));
				var gsfAssetName = node.AsString();
				if (playerItem.item.assetMap.ContainsKey("Images"))
				{
					foreach (GSFAsset asset in playerItem.item.assetMap["Images"])
					{
						if (asset.resName == gsfAssetName)
						{
							interiorIconsAsset[stageNumber] = asset;
							break;
						}
					}
				}
			}
			else if (stage.StartsWith("interior_"))
			{
				int stageNumber = int.Parse(stage.Substring("interior_".Length));
				interiorNames[stageNumber] = node.value.ToString();
			}
		}

		// check to see if we have interior mapping
		if (interiorNames.ContainsKey(currentStage))
		{
			interiorToUse = interiorNames[currentStage];
		}

		// Steps down to the nearest stage that has a model: stage 3 with models 0 to 2 becomes 2.
		// When no stage at or below has a model, the stage becomes 0.
		while (!stagesAsset.ContainsKey(currentStage))
		{
			if (currentStage < 0)
			{
				currentStage = 0;
				break;
			}
			currentStage--;
		}
	}

	/// <summary>
	/// Picks the attached upgrade with the largest numeric oid and names the house after it,
	/// loading the localized name when it is empty. Without upgrades the name is unchanged.
	/// </summary>
	public void CalculateUpgradeName()
	{
		GSFPlayerItem item = null;
		if (playerItem == null || playerItem.attachedItems == null)
			return;

		foreach (GSFPlayerItem childPlayerItem in playerItem.attachedItems)
		{
			if (item == null || item.oid.ToLong() < childPlayerItem.oid.ToLong())
			{
				if (IsUpgrade(childPlayerItem))
					item = childPlayerItem;
			}
		}

		if (item != null)
		{
			var name = item.item.localizedName;
			if (string.IsNullOrEmpty(name))
			{
				InventoryManager.LoadLocalizedName(item.item, this);
			}
			else
			{
				mItem.OverrideName = name;
			}
		}
	}

	/// <summary>
	/// A null model keeps the existing template; the merged load parameters are split back before
	/// the base load continues.
	/// </summary>
	private void PlayerItemCallback(string path, object gameObj, object param)
	{
		if (gameObj != null)
		{
			this.itemTemplate = gameObj as GameObject;
		}

		object callers = null;
		object[] parameters = null;
		SplitParameters(param as object[], out callers, out parameters);
		base.LoadAssets((List<ItemBase>)callers, parameters);
	}

	/// <summary>
	/// The template becomes the new stage model. The effect is spawned at the house with its
	/// trigger forced, the fanfare plays, and the model swap is queued on a timeline.
	/// </summary>
	private void NextStageCallback(string path, object gameObj, object param)
	{ 
		this.itemTemplate = gameObj as GameObject;
		
		// Particle effect
		if (mUpgradeObj != null)
		{
			GameObject upgradeFX = Instantiate(mUpgradeObj, placeableObject.transform.position, Quaternion.identity);
			
			if (upgradeFX != null)
			{
				LDSimpleTrigger trigger = upgradeFX.GetComponent<LDSimpleTrigger>();
				if (trigger != null)
				{
					trigger.forcedTrigger = true;
				}
			}
		}

		// SuccessSound
		if (BuilderUpgradeHouse.Instance != null)
		{
			BuilderUpgradeHouse.Instance.PlaySound("home_upgrade_fanfare");
		}

		// The swap waits 2 timeline units before ApplyNextStage runs.
		TimeLine tl = new TimeLine("UpdateHouse");
		// we cant destroy it immediately or the particle fx get wiped out with it
		tl.Add(2, new TimeLineAction(ApplyNextStage));
		tl.Start();
	}

	/// <summary>
	/// Keeps the placed root and its attached-items container and camera, and replaces every other
	/// child with the children of a clone of the new template. The door and mounts change, so items
	/// and the door are wired again before success is reported.
	/// </summary>
	private void ApplyNextStage(TimeLineAction action)
	{
		GameObject clone = Instantiate(itemTemplate);
		Queue<GameObject> queue = new Queue<GameObject>();
			
		// collect the children first, destroying them while iterating the transform is unsafe
		foreach (Transform childTransform in placeableObject.transform)
		{
			if (childTransform.name != PlaceableMazeItem.cAttachItems &&
				childTransform.GetComponent<CameraScript>() == null)
			{
				queue.Enqueue(childTransform.gameObject);
			}
		}

		while (queue.Count > 0)
		{
			// DestroyImmediate removes the old children now; Destroy would defer it, so FindMounts
			// below would still find the old decorations.
			DestroyImmediate(queue.Dequeue());
		}
		// The layer is set on the clone before its children are moved under the house.
		ChangeLayer(clone, RaycastLayer.Spawned);

		// need to move the items in the clone to the original object or we run into null pointers
		clone.transform.position = placeableObject.transform.position;
		clone.transform.rotation = placeableObject.transform.rotation;

		// reparenting while iterating would miss every second child, so collect them first
		List<Transform> movedTransforms = new List<Transform>();
		// Collected first because reparenting while iterating would skip children.
		foreach (Transform childTransform in clone.transform)
		{
			movedTransforms.Add(childTransform);
		}

		foreach (Transform childTransform in movedTransforms)
		{
			childTransform.parent = placeableObject.transform;
		}
		// The clone is empty by now; only its root is destroyed.
		Destroy(clone);

		//Reposition attachedItems
		RepositionAttachedItems();

		SetDoorTrigger();

		NotificationService<bool>.Notify("UpgradeCompleted", true);
	}

	// if the model has changed, make sure attached items follow the mounts
	private void RepositionAttachedItems()
	{
		// make sure mounts get updated...
		FindMounts();

		// Every attached item's ordinal must exist in the new model's mounts, since the dictionary
		// indexer below throws on a missing key.
		var attachedItems = placeableObject.transform.FindChild(PlaceableMazeItem.cAttachItems);
		if (attachedItems != null)
		{
			foreach (Transform childTransform in attachedItems)
			{
				PlaceableMazeItem childItem = childTransform.GetComponent<PlaceableMazeItem>();
				if (childItem != null)
				{
					var childItemInventory = InventoryManager.Instance.GetItemById(childItem.inventoryId);
					int ordinal = childItemInventory.playerItem.ordinal;
					GameObject mount = mounts[ordinal];

					childTransform.position = mount.transform.position;
					childTransform.rotation = mount.transform.rotation;

					USDecoration decor = mount.GetComponentInChildren<USDecoration>();
					if (decor != null)
					{
						decor.SetOccupied(true);
					}
				}
			}
		}
	}

	/// <summary>
	/// param is the target stage index from the purchase handler; a failed effect load arrives here
	/// with null, and the model still loads.
	/// </summary>
	private void OnAssetLoaded(string path, object gameObject, object param)
	{
		this.mUpgradeObj = gameObject != null ? gameObject as GameObject : null;

		DownloadManager.LoadAsset(stagesAsset[(int)param], NextStageCallback, typeof(GameObject), null, false, false, ErrorCallback);
	}

	/// <summary>
	/// A failed effect load still continues to the stage model, just without the effect.
	/// </summary>
	private void UpgradeErrorCallback(string path, object gameObj, object param)
	{
		OnAssetLoaded(path, null, param);
	}

	/// <summary>
	/// Used both for the first stage load and for the upgrade model load. It sets a placeholder
	/// template and sends a false "UpgradeCompleted", and it does not continue the base load.
	/// </summary>
	private void ErrorCallback(string path, object gameObj, object param)
	{
		// Create an empty game object rather than cause a crash!
		this.itemTemplate = new GameObject("House:ERROR");

		NotificationService<bool>.Notify("UpgradeCompleted", false);
	}

	#endregion

	#region Upgrade Helpers

	/// <summary>
	/// Matches category names to the Upgrade category, ignoring case.
	/// </summary>
	public static bool IsUpgrade(GSFPlayerItem playerItem)
	{
		return playerItem.item.itemCategories.Find(itemCategory => itemCategory.name.ToLower() == ItemCategory.Upgrade.ToString().ToLower()) != null;
	}

	#endregion

	#region Sell Upgrade

	/// <summary>
	/// Money price per rule expression, filled by SavePrices.
	/// </summary>
	private Dictionary<string, string> upgradesInfo = new Dictionary<string, string>();

 
	/// <summary>
	/// First step of selling: every applied upgrade is detached from the house in one request.
	/// </summary>
	public void SellUpgrades()
	{
		List<GSFOID> listOfOidsToDetach = new List<GSFOID>();

		foreach (GSFPlayerItem pi in mAppliedUpgrades)
		{
			listOfOidsToDetach.Add(pi.oid);
		}

		ClientManager.Instance.UserServiceCall(447, 
			new GSFDetachItemsSvc.GSFRequest(mItem.playerItem.oid, listOfOidsToDetach),
			DetachUpgradesHandler, ErrorHandler);
	}
 
	/// <summary>
	/// One sell-info request per applied upgrade, keyed by the upgrade's item oid in the world
	/// shop.
	/// </summary>
	public void DetachUpgradesHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, 
		params object[] viewContext)
	{
		foreach (var playerItem in mAppliedUpgrades)
		{
			ClientManager.Instance.UserServiceCall(313, new GSFSellItemInfoSvc.GSFRequest(WorldShopSVCS.WORLD_SHOP_STORE_ID, playerItem.item.oid), SellItemInfoResponseHandler, ErrorHandler);
		}
	}

	/// <summary>
	/// A null response is logged and not counted, so the selling step waits until enough valid
	/// entries have arrived.
	/// </summary>
	private void SellItemInfoResponseHandler(GSFSession session, GSFResponseMessage pResponse, GSFRequestMessage request,
		params object[] viewContext)
	{
		GSFSellItemInfoSvc.GSFResponse resp = (GSFSellItemInfoSvc.GSFResponse)pResponse.Body;

		if (resp == null || resp.storeItem == null)
		{
			Debug.LogError("Sell Item Info server response is NULL");
			if (resp == null)
				Debug.LogWarning("Actual repsonse is null!");
			return;
		}

		this.mBuybackUpgrades.Add(resp.storeItem);

		if (mBuybackUpgrades.Count >= this.AppliedUpgrades.Count)
		{
			DoSellUpgrades();
		}
	}

	/// <summary>
	/// Each entry is sold back at its sale price when one is given, with quantity -1 and the
	/// buy-back flag set. Null entries are skipped, and an empty list sends no request.
	/// </summary>
	public void DoSellUpgrades()
	{
		List<GSFStoreItem> items = new List<GSFStoreItem>();

		foreach (GSFStoreItem item in mBuybackUpgrades)
		{
			if (item == null)
			{
				Debug.LogError("ITEM IS NULL");
				continue;
			}
			if (item.salePrice != null)
				item.requestedPrice = (long)item.salePrice;
			item.requestedQuantity = -1; // assuming only one selling at a time
			item.isBuyBack = true;
			items.Add(item);
		}

		if (items.Count > 0)
		{
			ClientManager.Instance.UserServiceCall(158, new GSFPurchaseItemsSvc.GSFRequest(WorldShopSVCS.WORLD_SHOP_STORE_ID, items), ProductItemSellTransactionResponseHandler, ErrorHandler);
		}
		else
		{
			Debug.LogWarning("Nothing to Sell");
		}

		Debug.LogWarning("Sold " + items.Count);
	} 
	#endregion
}
