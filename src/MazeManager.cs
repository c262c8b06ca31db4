using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Builder Maze Manager :: This singleton class handles communication to/from the GSF (via ClientManager) for any READ/WRITE/DELETE actions
/// that take place in the Builder Scene.
/// </summary>
public class MazeManager : BaseCommunicationManager
{
	/// <summary>
	/// Distance in world units under which a newly added item counts as too close to the player. An
	/// item at (0,0,0) with the player at (2,0,0) is 2 units away, which is under 3.0, so the
	/// player is respawned.
	/// </summary>
	private const float cProximityFactor = 3.0f;

	/// <summary>
	/// Invokes the class
	/// </summary>
	public static readonly MazeManager Instance = new MazeManager();

	/// <summary>
	/// The controller state that is removed from the player when travelling to another yard
	/// </summary>
	public PlayerControllerState playerControllerState
	{
		get;
		set;
	}

	#region Declarations

	private bool mSaving = false;
	public List<GSFPlayerBuildObject> buildObjects = new List<GSFPlayerBuildObject>();
	public GSFPlayerMaze playerMaze = null;
	public GSFOID mazeId = null;

	/// <summary>
	/// This is the associated player oid/id of the requested mazeId
	/// </summary>
	public GSFOID playerId = null;
	public bool isMazeLoded = false;
	public string InteriorOverride = string.Empty;
	private Dictionary<GSFOID,PlacedItemInfo> mChangedItems = new Dictionary<GSFOID,PlacedItemInfo>();
	private Dictionary<GSFOID,PlacedItemInfo> mChangedAttachedItems = new Dictionary<GSFOID,PlacedItemInfo>();
	public bool pickingUpMazeItem = false;
	public bool firstEntry = true;
	private ItemBase mAquariumItem = null;
	private List<GSFPlayerItem> mMazeItems = null;
	private GSFOID mEmptyHouseId = null;
	private GSFOID mItemToDelete = null;
	/// <summary>
	/// This is the playerMaze object that contains the name we need to determine what movement to assign to the player
	/// </summary>
	public GSFPlayerMaze loadingPlayerMaze;

	#endregion Declarations

	#region Constructor
	/// <summary>
	/// Protected, so the single Instance field is the way to reach the manager.
	/// </summary>
	protected MazeManager()
	{

	}
	#endregion Consrtuctor


	#region Inherited Method Overrides
	/// <summary>
	/// Build the notification listeners
	/// </summary>
	override public void Start()
	{
		// Each listener added here is removed in Stop with the same handler.
		NotificationService<GSFClientNotify>.AddListener("GSFAddObjectNotify", OnAddObjectNotify);
		NotificationService<GSFClientNotify>.AddListener("GSFRemoveObjectNotify", OnRemoveObjectNotify);
		NotificationService<GSFClientNotify>.AddListener("GSFChangeObjectNotify", OnChangeObjectNotify);
	}


	/// <summary>
	/// Kill the notification listeners. This is called from MonoManager, which will call it when it's time.
	/// </summary>
	override public void Stop()
	{
		NotificationService<GSFClientNotify>.RemoveListener("GSFAddObjectNotify", OnAddObjectNotify);
		NotificationService<GSFClientNotify>.RemoveListener("GSFRemoveObjectNotify", OnRemoveObjectNotify);
		NotificationService<GSFClientNotify>.RemoveListener("GSFChangeObjectNotify", OnChangeObjectNotify);
	}
	#endregion Inherited Method Overrides


	#region Event Handlers

	/// <summary>
	/// This is for when another person in the same viewing area as you decides to add/update something
	/// based on the session id of the admin of the yard they are in or picking up an item.
	/// </summary>
	/// <param name="notification">The GSFAddObjectNotify.Request object of the item (or something)</param>
	private void OnAddObjectNotify(GSFClientNotify notification)
	{
		// Changes from other players are ignored while this client is inside a zone.
		if (ZoneManager.Instance.isInZone)
		{
			return;
		}
		GSFAddObjectNotify.GSFRequest request = (GSFAddObjectNotify.GSFRequest)notification.Body;

		// Notifications about this player's own actions are skipped, because they were already
		// applied locally.
		if (ClientManager.Instance.player.oid == request.pid)
		{
			return;
		}

		// is the guy in my yard?
		if (request.vid == ZoneManager.Instance.yardPlayerId && request.lid == mazeId && request.instanceId.ObjectType == GSFObjectTypeId.PlayerItem)
		{
		 	Debug.Log("PlayerMaze::OnAddObjectNotify");

			GSFPlayerItem playerItem = new GSFPlayerItem();
			playerItem.oid = request.instanceId;
			playerItem.inventoryPosition = new GSFInventoryPosition();
			playerItem.inventoryPosition.objectPosition = new GSFObjectPosition();
			playerItem.inventoryPosition.objectPosition.x = request.pos.x;
			playerItem.inventoryPosition.objectPosition.y = request.pos.y;
			playerItem.inventoryPosition.objectPosition.z = request.pos.z;
			// The rotation is read from the "Rotation" entry of the notification state.
			playerItem.inventoryPosition.rotation = request.state["Rotation"];
			//We need to get the item from the templateid
			InventoryManager.Instance.GetCMSItemById(request.templateId, OnGetCMSItem, playerItem);
		}
	}
	private void OnGetCMSItem(GSFItem item, params object[] parameters)
	{
		GSFPlayerItem playerItem = (GSFPlayerItem)parameters[0];

		playerItem.item = item;

		List<ItemBase> items = new List<ItemBase>();

		//Build the item and stick it in the scene
		items.Add(BuildMazeItem(playerItem));

		AddToScene(items);
	}

	/// <summary>
	/// Registers the finish listener before the loader starts, so the completion notice is not
	/// missed.
	/// </summary>
	void AddToScene(List<ItemBase> items)
	{
		//Set our listner for when they are done loading
		NotificationService<List<ItemBase>>.AddListener("FinishedLoadingYardItems", OnItemsLoaded);

		//Create a game object with the AddToSceneAsync Componet
		GameObject tempObj = new GameObject();
		// A throwaway GameObject hosts the async loader component.
		AddToSceneAsync asyncLoader = tempObj.AddComponent<AddToSceneAsync>();
		asyncLoader.itemList = items;
	}

	/// <summary>
	/// The listener is removed first so that each batch is handled once.
	/// </summary>
	void OnItemsLoaded(List<ItemBase> items)
	{
		//remove the Listener
		NotificationService<List<ItemBase>>.RemoveListener("FinishedLoadingYardItems", OnItemsLoaded);

		//store our bool here
		bool respawnPlayer = false;

		//loop through the items and test their location vs. the player
		foreach(ItemBase item in items)
		{
			Vector3 itemPos = AffinityConversion.ToUnityVector3(item.playerItem.inventoryPosition.objectPosition);
			// Any single item close enough to the player is enough to trigger the respawn.
			if((itemPos - PlayerController.Instance.position).magnitude < cProximityFactor)
			{
				respawnPlayer = true;
			}
		}

		if (respawnPlayer)
		{
			//Respawn the player
			RespawnPlayer.Instance.OnRespawnCallback += OnRespawnPlayer;
			RespawnPlayer.Instance.Respawn(AvatarManager.Instance.activeAvatarObject);
		}
	}

	private void OnRespawnPlayer()
	{
		// The callback unsubscribes itself, so it runs once per respawn.
		RespawnPlayer.Instance.OnRespawnCallback -= OnRespawnPlayer;
		PlayerController.Instance.ForceUpdateMovement();
	}
	/// <summary>
	/// This is for when another person in the same viewing area as you decides to remove/delete something
	/// based on the session id of the admin of the yard they are in or deleting an item
	/// </summary>
	/// <param name="notification">The GSFRemoveObjectNotify.GSFRequest object</param>
	private void OnRemoveObjectNotify(GSFClientNotify notification)
	{
		GSFRemoveObjectNotify.GSFRequest request = (GSFRemoveObjectNotify.GSFRequest)notification.Body;
		if (ClientManager.Instance.player.oid == request.pid)
		{
			return;
		}

		if (request.vid == ZoneManager.Instance.yardPlayerId && request.lid == mazeId && request.instanceId.ObjectType == GSFObjectTypeId.PlayerItem)
		{
			// Finds the yard root by name and lets its children handle the removal through
			// SyncRemoveItem.
			GameObject go = GameObject.Find("_Yard_Parent");
			go.BroadcastMessage( "SyncRemoveItem", request );
		}
	}

	/// <summary>
	/// This is for when another person in the same viewing area as you decides to move somethingbased on the session id of the
	/// admin of the yard they are in or picking up an item
	/// </summary>
	/// <param name="notification">The GSFChangeObjectNotify.GSFRequest object</param>
	private void OnChangeObjectNotify(GSFClientNotify notification)
	{
		GSFChangeObjectNotify.GSFRequest request = (GSFChangeObjectNotify.GSFRequest)notification.Body;
		if (ClientManager.Instance.player.oid == request.pid)
		{
			return;
		}

		if(request.vid == ZoneManager.Instance.yardPlayerId && request.lid == mazeId && request.instanceId.ObjectType == GSFObjectTypeId.PlayerItem)
		{
			// The move is handed to the yard children through SyncMoveItem.
			GameObject go = GameObject.Find("_Yard_Parent");
			go.BroadcastMessage( "SyncMoveItem", request );
		}
	}
	#endregion Event Handlers


	#region Method Calls

	/// <summary>
	/// This is called when the player hits the save button on the builder.
	/// </summary>
	public void StartSaveProcess(bool quickSave, bool restart)
	{
		// On a restart the home scene mode is left as it is, so a pending scene switch keeps its
		// mode.
		if (!restart)
		{
			//assume we are not moving to another scene
			//We will check when in SwitchInteriorYard when this bool is set
			BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.None;
		}

		if (!isMazeLoded)
		{
			return;
		}
		// The loaded flag is cleared before the saving check, so any later call returns at the
		// check above until the flag is set true again when the next edit session starts.
		isMazeLoded = false;

		if(mSaving == true)
		{
			Debug.LogWarning("Warning: Maze is already saving... ");
			return;
		}

		if(loadingPlayerMaze != null)
		{
			playerMaze.name = loadingPlayerMaze.name;
		}
		else
		{
			Debug.LogWarning("loadingPlayerMaze is null");
		}

		// Special case for saving name
		if (playerMaze.name == "PlayerMaze")
		{
			playerMaze.name = "maze.interior.home";
		}

		// A quick save skips MazeSaver and only asks the server to end the edit through SaveMaze.
		if (!quickSave)
		{
	        MazeSaver mazeSaver = new MazeSaver(playerMaze, null, null, restart);
	        mazeSaver.StartLoadQueue();
        }
        else
        {
        	SaveMaze(playerMaze, null, null);
        }
	}

	public void MazeItemParenting()
	{
		foreach(GSFOID id in BuilderOptions.Instance.mazeItems)
		{
			//Find out what we need to parent these to
			ItemBase item = InventoryManager.Instance.GetItemById(id);
			Debug.LogWarning("#############TEST:"+item.placeableObject.name);
			if(item.categories.Contains(ItemType.Placable))
			{
				Ray ray = new Ray(item.placeableObject.transform.position + Vector3.up * .3f ,Vector3.down);

				RaycastHit[] hits = Physics.RaycastAll(ray, 100);

				foreach (RaycastHit hit in hits)
				{
					Transform temp = hit.collider.transform;

					// Walks up from the hit collider until it reaches an object carrying
					// PlaceableYardObject or PlaceableMazeItem, or the root. When neither is
					// found, temp ends on the root transform.
					for(;temp != null && (temp.gameObject.GetComponent<PlaceableYardObject>() == null && temp.gameObject.GetComponent<PlaceableMazeItem>() == null); temp = temp.parent)
					{
						if(temp.parent == null)
							break;
					}

					// The position test skips the item itself, because the downward ray can hit
					// the item's own collider.
					if(temp.gameObject.GetComponent<PlaceableYardObject>() != null && temp.gameObject.transform.position != item.placeableObject.transform.position)
					{
						//Found it
						item.placeableObject.transform.parent = temp;
						break;
					}
					else if(temp.gameObject.GetComponent<BuilderPiece>() == null && temp.gameObject.GetComponent<PlaceableMazeItem>() != null && temp.gameObject.transform.position != item.placeableObject.transform.position)
					{
						//Found it
						item.placeableObject.transform.parent = temp;
						break;
					}
				}
			}
		}

		foreach (GSFOID id in BuilderOptions.Instance.yardItems)
		{
			//Find out what we need to parent these to
			ItemBase item = InventoryManager.Instance.GetItemById(id);
			if(item.categories.Contains(ItemType.Placable))
			{
				Ray ray = new Ray(item.placeableObject.transform.position + Vector3.up * .3f ,Vector3.down);

				RaycastHit[] hits = Physics.RaycastAll(ray, 100);

				foreach (RaycastHit hit in hits)
				{
					Transform temp = hit.collider.transform;

					for(;temp != null && (temp.gameObject.GetComponent<PlaceableYardObject>() == null && temp.gameObject.GetComponent<PlaceableMazeItem>() == null); temp = temp.parent)
					{
						if(temp.parent == null)
							break;
					}

					if(temp.gameObject.GetComponent<PlaceableYardObject>() != null && temp.gameObject.transform.position != item.placeableObject.transform.position)
					{
						//Found it
						item.placeableObject.transform.parent = temp;
						break;
					}
					else if(temp.gameObject.GetComponent<BuilderPiece>() == null && temp.gameObject.GetComponent<PlaceableMazeItem>() != null && temp.gameObject.transform.position != item.placeableObject.transform.position)
					{
						//Found it
						item.placeableObject.transform.parent = temp;
						break;
					}
				}
			}
		}
		// Listeners learn that parenting has finished only after both lists have been processed.
		NotificationService<bool>.Notify("ParentingResponse", true);
	}

	public void EndSaveProcess()
	{
		mSaving = false;
	}

	/// <summary>
	/// Prepares the game object of a placed inventory item so it can be clicked and handled as a maze item in the builder.
	/// </summary>
	/// <param name="inventoryId">The inventory id of the placed item</param>
	public PlaceableMazeItem AddMazeItemRadialMenu(GSFOID inventoryId)
	{
		//Find the item in the list
		ItemBase item = InventoryManager.Instance.GetItemById(inventoryId);

		if(item.placeableObject == null)
		{
			return null;
		}

		Properties props = item.placeableObject.GetComponent<Properties>();

		if(props == null)
		{
			props = item.placeableObject.AddComponent<Properties>();
			props.radialName = item.name;
		}

		props.clickable = true;
		props.RadialType = RadialMenuManager.RadialType.None;

		// The spawned layer makes the object hit by the builder's raycasts.
		item.placeableObject.layer = RaycastLayer.Spawned;

		PlaceableMazeItem placeableMazeItem = item.placeableObject.GetComponent<PlaceableMazeItem>();

		// Existing components are reused, so calling this twice does not add duplicates.
		if(placeableMazeItem == null)
		{
			placeableMazeItem = item.placeableObject.AddComponent<PlaceableMazeItem>();
		}

		placeableMazeItem.inventoryId = inventoryId;
		placeableMazeItem.parentObject = item;

		return placeableMazeItem;
	}

	public void MoveMazeItem(GSFOID inventoryId, GSFOID playerMazePieceId, GSFOID slotId, GSFObjectPosition position, string rotation)
	{
		PlacedItemInfo item;
		// Repeated moves of one item collapse into a single entry, so only the last position, slot
		// and rotation are sent when SaveMovedItems runs.
		if (mChangedItems.ContainsKey(inventoryId))
		{
			item = mChangedItems[inventoryId];
		}
		else
		{
			item = new PlacedItemInfo();
			mChangedItems.Add(inventoryId, item);
		}

		item.inventoryId = inventoryId;
		item.playerMazePieceId = playerMazePieceId;
		item.slotId = slotId;
		item.position = position;
		item.rotation = rotation;
	}

	public void MoveAttachedItem(GSFOID parentID, GSFOID inventoryID, int ordinal, bool sameParent)
	{
		if(!sameParent)
		{
			PlaceableMazeItem.UpdateDetachedItemBase(inventoryID);
			PlaceableMazeItem.UpdateAttachedItemBase(parentID, inventoryID, ordinal);
			// Notifying this here will cause an issue if the maze items are being queued to load, because the item WILL NOT be loaded before
			// the attaching starts (this is intentional behavior).. so you will get an error saying "Error loading autoqueued: XXXXXX"
			// where XXXXXX is the item oid.  Error is benign.
		}

		PlacedItemInfo item;
		// Repeated attach changes for one item also collapse, so SaveAttachedItems sends only the
		// last parent and ordinal.
		if (mChangedAttachedItems.ContainsKey(inventoryID))
		{
			item = mChangedAttachedItems[inventoryID];
		}
		else
		{
			item = new PlacedItemInfo();
			mChangedAttachedItems.Add(inventoryID, item);
		}

		item.inventoryId = inventoryID;
		item.parendId = parentID;
		item.ordinal = ordinal;
	}

	public void SaveMovedItems()
	{
		// Sends one place request per changed item. The single attribute is the current player
		// area's name, or "indoor" when there is no area.
		foreach(KeyValuePair<GSFOID, PlacedItemInfo> item in mChangedItems)
		{
			List<string> attributes = new List<string>();

			if (BuilderState.mPlayerArea == null)
			{
				attributes.Add("indoor");
			}
			else
			{
				attributes.Add(BuilderState.mPlayerArea.name);
			}

			UserServiceCall(GSFService.PLACE_MAZE_ITEM_SERVICE, new GSFPlaceMazeItemSvc.GSFRequest(item.Value.inventoryId, mazeId, item.Value.playerMazePieceId, item.Value.slotId, item.Value.rotation, item.Value.position, attributes), PlaceMazeItemResponseHandler, ErrorHandler);
		}
		USPopulateInventoryGrid.Instance.RepopulateGrid();

		//we need to wipe the dictionary now
		mChangedItems.Clear();
	}

	public void SaveAttachedItems(bool toggle)
	{
		foreach(KeyValuePair<GSFOID, PlacedItemInfo> item in mChangedAttachedItems)
		{
			UserServiceCall(GSFService.ATTACH_SINGLE_ITEM, new GSFAttachSingleItemSvc.GSFRequest(item.Value.parendId, item.Value.inventoryId, item.Value.ordinal), null, ErrorHandler);
		}

		// The toggle argument has no effect here. Every queued attach is sent and the queue is
		// emptied.
		mChangedAttachedItems.Clear();
	}

	public void PickupItem(GSFOID playerItemId, bool warningMsg)
	{
		ItemBase item = InventoryManager.Instance.GetItemById(playerItemId);

		// An item with attachments that is not a house or aquarium waits for the player to
		// confirm. mItemToDelete keeps its id for the Ok and Cancel callbacks.
		if(item.playerItem.attachedItems != null && item.playerItem.attachedItems.Count > 0)
		{
			if(!item.categories.Contains(ItemType.House) && !item.categories.Contains(ItemType.Aquarium) && warningMsg)
			{
				pickingUpMazeItem = true;
				mItemToDelete = item.playerItem.oid;
				ConfirmMessage message = (ConfirmMessage)(MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Confirm Deletion!", Localization.Instance.Get("LOC_Remove_Attached_Items")));
				message.ConfigureConfirmButton(onClickCallback, "Ok");
				message.ConfigureCancelButton(onCloseCallback, "Cancel");
				return;
			}
			else if (item.categories.Contains(ItemType.House) || item.categories.Contains(ItemType.Aquarium))
			{
				// Remove the items attached to the house
				foreach(GSFPlayerItem attachedItem in item.playerItem.attachedItems)
				{
					// Attachments of a house or aquarium leave the yard list here, while the
					// parent item is handled below.
					BuilderOptions.Instance.yardItems.Remove(attachedItem.oid);
				}
			}
		}

		// check if the item is a house and if it has items inside of it.
		if (item.categories.Contains(ItemType.House))
		{
			GSFOID oidAssociatedMaze = ZoneManager.Instance.GetMazeOidByParentOid(item.playerItem.oid);

			if (oidAssociatedMaze != null)
			{
				GSFPlayerMaze playerMaze = ZoneManager.Instance.GetPlayerMaze(oidAssociatedMaze);

				if (playerMaze != null)
				{
					mEmptyHouseId = item.playerItem.oid;
					UserServiceCall(GSFService.GET_MAZE_ITEMS_SERVICE, new GSFGetMazeItemsSvc.GSFRequest(playerMaze.oid, playerMaze.playerId), GetMazeItemsCleanupHandler, ErrorHandler);
				}
			}
		}
		else if (item.categories.Contains(ItemType.Aquarium))
		{
			AquariumCleanupHandler(item);
		}

		BuilderOptions.Instance.yardItems.Remove(item.playerItem.oid);
		InventoryManager.Instance.AddToInventoryList(item);
		RemoveMazeItem(item.playerItem.oid);
	}

	public void PickupItem(GameObject go, bool warningMsg)
	{
		PlaceableMazeItem placeableMazeItem = go.GetComponent<PlaceableMazeItem>();
		if(placeableMazeItem == null)
		{
			placeableMazeItem = go.GetComponent<PlaceableYardObject>();
		}
		ItemBase item = InventoryManager.Instance.GetItemById(placeableMazeItem.inventoryId);

		// GetComponentsInChildren includes go itself, so a length above 1 means at least one other
		// placed item sits under it.
		PlaceableMazeItem[] placedItems = go.GetComponentsInChildren<PlaceableMazeItem>(true);

		if(placedItems.Length > 1)
		{
			if(!item.categories.Contains(ItemType.House) && !item.categories.Contains(ItemType.Aquarium) && warningMsg)
			{
				pickingUpMazeItem = true;
				mItemToDelete = item.playerItem.oid;
				ConfirmMessage message = (ConfirmMessage)(MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Confirm Deletion!", Localization.Instance.Get("LOC_Remove_Attached_Items")));
				message.ConfigureConfirmButton(onClickCallback, "Ok");
				message.ConfigureCancelButton(onCloseCallback, "Cancel");
				return;
			}
			else if (item.categories.Contains(ItemType.House) || item.categories.Contains(ItemType.Aquarium))
			{
				foreach(PlaceableMazeItem child in placedItems)
				{
					// go is skipped here because it is destroyed further down, after its inventory
					// bookkeeping.
					if(child.gameObject != go)
					{
						//remove from the yard items list
						PlaceableMazeItem removing = child;
						ItemBase removingBase = InventoryManager.Instance.GetItemById(removing.inventoryId);
						BuilderOptions.Instance.yardItems.Remove(removingBase.playerItem.oid);
						GameObject.Destroy(child.gameObject);
					}
				}
			}
		}

		if (item.categories.Contains(ItemType.House))
		{
			GSFOID oidAssociatedMaze = ZoneManager.Instance.GetMazeOidByParentOid(item.playerItem.oid);

			if (oidAssociatedMaze != null)
			{
				GSFPlayerMaze playerMaze = ZoneManager.Instance.GetPlayerMaze(oidAssociatedMaze);

				if (playerMaze != null)
				{
					mEmptyHouseId = item.playerItem.oid;
					UserServiceCall(GSFService.GET_MAZE_ITEMS_SERVICE, new GSFGetMazeItemsSvc.GSFRequest(playerMaze.oid, playerMaze.playerId), GetMazeItemsCleanupHandler, ErrorHandler);
				}
			}
		}
		else if (item.categories.Contains(ItemType.Aquarium))
		{
			AquariumCleanupHandler(item);
		}
		
		CollisionDetectionItem collisionDectectItem = go.GetComponent<CollisionDetectionItem>();
		ItemDragBack itemDragBack = go.GetComponent<ItemDragBack>();
		
		// An item that is outside the allowed area and has no ItemDragBack is left in place. It
		// stays in the yard list and the remove request is never sent.
		if(collisionDectectItem != null)
		{
			collisionDectectItem.CheckArea();
			if(!collisionDectectItem.isInArea && itemDragBack == null)
			{
				return;
			}
		}
		
		BuilderOptions.Instance.yardItems.Remove(item.playerItem.oid);
		InventoryManager.Instance.AddToInventoryList(item);

		// A player seated on the item is stood up first. Otherwise destroying go would also
		// destroy the player, who is its child.
		if (PlayerController.Instance.transform.IsChildOf(go.transform))
		{
			LDScriptManager.Instance.PlayerStandUp(go);
		}

		GameObject.Destroy(go);
		
		// The inventory id is taken from the component read before Destroy. Destroy takes effect
		// at the end of the frame, so the component can still be read here.
		RemoveMazeItem(placeableMazeItem.inventoryId);
	}

	private void GetMazeItemsCleanupHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetMazeItemsSvc.GSFResponse res = (GSFGetMazeItemsSvc.GSFResponse)response.Body;
		House house = InventoryManager.Instance.GetHouseById(mEmptyHouseId);
		List<GSFPlayerItem> upgrades = new List<GSFPlayerItem>();

		// Collect the items attached to the house that are not upgrades
		if (house != null && house.playerItem != null && house.playerItem.attachedItems != null)
		{
			foreach(GSFPlayerItem attachedItem in house.playerItem.attachedItems)
			{
				if (House.IsUpgrade(attachedItem))
				{
					continue;
				}

				upgrades.Add(attachedItem);
			}
		}

		if (res.mazeItems != null)
		{
			// Check if the house has any items in it
			if (res.mazeItems.Count > 0 || upgrades.Count > 0)
			{
				// The response list itself is kept and extended with the house's non-upgrade
				// attachments, so the confirm dialog clears both.
				mMazeItems = res.mazeItems;
				// Add the attached items to the final list
				mMazeItems.AddRange(upgrades);

				ConfirmMessage message = (ConfirmMessage)(MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Confirm", Localization.Instance.Get("LOC_Empty_House")));
				message.ConfigureConfirmButton(OnRemoveContents, "Yes");
				// Choosing No leaves the house contents where they are.
				message.ConfigureCancelButton(null, "No");
			}
		}
	}

	/// <summary>
	/// Only an aquarium with attachments asks the player. An empty one is just marked as not
	/// needing a stack display.
	/// </summary>
	private void AquariumCleanupHandler(ItemBase item)
	{
		if(item.playerItem.attachedItems != null && item.playerItem.attachedItems.Count > 0)
		{
			mAquariumItem = item;
			mMazeItems = new List<GSFPlayerItem>();
			foreach(GSFPlayerItem attachedItem in item.playerItem.attachedItems)
			{
				mMazeItems.Add(attachedItem);
			}

			ConfirmMessage message = (ConfirmMessage)(MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Confirm", Localization.Instance.Get("LOC_Empty_Aquarium")));
			message.ConfigureConfirmButton(OnRemoveContents, "Yes");
			message.ConfigureCancelButton(OnKeepContents, "No");
		}
		else
		{
			item.notStackableDisplay = false;
		}
	}

	private void OnRemoveContents()
	{
		// The aquarium is removed and added again so that the inventory picks up the changed
		// notStackableDisplay value.
		if (mAquariumItem != null)
		{
			InventoryManager.Instance.RemoveItem(mAquariumItem);
			mAquariumItem.notStackableDisplay = false;
			InventoryManager.Instance.AddItemWithoutFilter(mAquariumItem);
			mAquariumItem = null;
		}

		// Cloned items are not linked to its respective game object, therefore item cannot be removed from the game scene.
		foreach (GSFPlayerItem item in mMazeItems)
		{
			// Reuses the inventory entry when one exists. Otherwise a new item is built from the
			// server data.
			ItemBase build_item = InventoryManager.Instance.GetItemById(item.oid);
			if (build_item == null)
			{
				build_item = InventoryManager.Instance.BuildGSFItem(item, false);
			}
			else
			{
				build_item.playerItem = item;
			}

			build_item.LoadAssets(new List<ItemBase>());
			Instance.RemoveMazeItem(build_item.playerItem.oid);
			InventoryManager.Instance.AddToInventoryList(build_item);
		}

		mMazeItems = null;
	}

	/// <summary>
	/// Keeping the contents marks the aquarium for a non-stacked display and reloads the inventory
	/// grid.
	/// </summary>
	private void OnKeepContents()
	{
		if (mAquariumItem != null)
		{
			InventoryManager.Instance.RemoveItem(mAquariumItem);
			mAquariumItem.notStackableDisplay = true;
			InventoryManager.Instance.AddItemWithoutFilter(mAquariumItem);
			InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded);
			mAquariumItem = null;
		}
	}

	private void onCloseCallback()
	{
		pickingUpMazeItem = false;

		// Cancel restores the item. When it is still in the scene, its drag helpers are removed
		// this frame; when it is not, the item is added back to the scene.
		ItemBase item = InventoryManager.Instance.GetItemById(mItemToDelete);
		if(item.placeableObject != null)
		{
			ItemDragBack itemDragBack = item.placeableObject.GetComponent<ItemDragBack>();
			if(itemDragBack != null)
			{
				itemDragBack.ToggleRenderers(true);
				BuilderMovableObject movableObject = item.placeableObject.GetComponent<BuilderMovableObject>();
				// DestroyImmediate removes both components at once, so nothing reads them again
				// later in the same frame.
				GameObject.DestroyImmediate(movableObject);
				GameObject.DestroyImmediate(itemDragBack);
			}
		}
		else
		{
			// The item is no longer in the scene, so it is added back.
			item.AddToScene(true, new List<ItemBase>());
		}
	}

	private void onClickCallback()
	{
		ItemBase item = InventoryManager.Instance.GetItemById(mItemToDelete);
		if(item.playerItem.attachedItems != null)
		{
			// The attachments are copied first, because PickupItem on each child can change the
			// parent's attachedItems while it is being iterated.
			GSFPlayerItem[] tempList = new GSFPlayerItem[item.playerItem.attachedItems.Count];
			item.playerItem.attachedItems.CopyTo(tempList);

			foreach (GSFPlayerItem playerItem in tempList)
			{
				PickupItem(playerItem.oid, false);
			}
		}
		if(item.placeableObject != null)
		{
			ItemDragBack itemDragBack = item.placeableObject.GetComponent<ItemDragBack>();
			CollisionDetectionItem collisionDetectItem = item.placeableObject.GetComponent<CollisionDetectionItem>();

			if(collisionDetectItem != null)
			{
				collisionDetectItem.CheckArea();
				// As in PickupItem, an item outside the area with no ItemDragBack stays where it
				// is and is not removed.
				if(!collisionDetectItem.isInArea && itemDragBack == null)
				{
					return;
				}
			}

			if (PlayerController.Instance.transform.IsChildOf(item.placeableObject.transform))
			{
				LDScriptManager.Instance.PlayerStandUp(item.placeableObject);
			}
			GameObject.Destroy(item.placeableObject);
		}
		InventoryManager.Instance.AddToInventoryList(item);
		InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded);
		RemoveMazeItem(item.playerItem.oid);
		BuilderOptions.Instance.yardItems.Remove(item.playerItem.oid);
		pickingUpMazeItem = false;
	}

	/// <summary>
	/// Handles all work for leaving the area, loading the transition screen, and loading the new alternate yard/house
	/// </summary>
	public void TravelToAlternateYard(GSFOID mazeId, bool resetCamera, string portpoint, bool interior)
	{
		// Zoom, rewards, NPC markers and the zone flag are all reset before leaving, so nothing
		// carries over into the next yard.
		Aquarium.zoomed = false;
		RewardSequenceManager.Instance.Close();
		MapsDestinationMarkersManager.Instance.ClearNPCs();
		ZoneManager.Instance.isInZone = false;
		List<QueueableObject> queue = new List<QueueableObject>();

		AutoFadeTransition transition = new AutoFadeTransition();
		transition.fadeTime = 1.5f;

		// zero out the call back so we don't have any dangling builder stuff
		BuilderOptions.Instance.builderUpdateUI = null;

		if (playerControllerState != null)
		{
			// The controller state is taken off the player before travel and then forgotten.
			PlayerController.Instance.RemoveControllerState(Instance.playerControllerState);
			playerControllerState = null;
		}

		OutdoorMazeLoader outdoorMazeLoader = new OutdoorMazeLoader(ZoneManager.Instance.yardPlayerId, mazeId, resetCamera, interior);
		TransitionScene transitionScene = new TransitionScene(GameSettings.loadingNewFullScreen, outdoorMazeLoader, false);

		// "default" means no named port point, which is passed on as null.
		if(portpoint != "default")
		{
			outdoorMazeLoader.PortPoint = portpoint;
		}
		else
		{
			outdoorMazeLoader.PortPoint = null;
		}

		TransitionScript<PlayerLandingAnimation> transitionScript = new TransitionScript<PlayerLandingAnimation>(true);

		// The queue runs in order: fade, scene load, then the landing animation.
		queue.Add(transition);
		queue.Add(transitionScene);
		queue.Add(transitionScript);

		TransitionManager.Instance.ProcessQueue(queue, "BuilderTransitionQueue");


		// The scene mode is set after the queue has been handed over. Setting it here still
		// overrides the None value that StartSaveProcess assigns when restart is false.
		if(interior)
		{
			BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.Maze;
			BuilderOptions.Instance.isInOutdoorMaze = false;
		}
		else
		{
			BuilderOptions.Instance.homeSceneMode = BuilderOptions.HomeSceneMode.Yard;
			//we dont un-null the preloaded lists
			BuilderOptions.Instance.isInOutdoorMaze = true;
		}
	}

	public void Clear()
	{
		BuilderOptions.Instance.yardItems.Clear();
		buildObjects.Clear();
	}


	/// <summary>
	/// This is the full save procedure
	/// </summary>
	/// <param name="playerMaze">The maze we are going to wipe and save again</param>
	/// <param name="used">The maze pieces that are actually used in the playermaze</param>
	/// <param name="returned">The maze pieces that were returned by calling removeplayermazepieces</param>
	public void SaveMaze(GSFPlayerMaze playerMaze, List<GSFOID> used, List<GSFOID> returned)
	{
		//Asynchronously end editing on maze
		UserServiceCall(GSFService.END_MAZE_EDIT, new GSFEndMazeEditSvc.GSFRequest(playerMaze), GetSaveMazeResponseHandler, ErrorHandler);
	}



	/// <summary>
	/// This method will post the request to the serverm and also intelligently tell the  builder items to update on the maze.
	/// </summary>
	public void BuildNotSavedObjects()
	{
		UserServiceCall(GSFService.GET_BUILD_OBJECTS, new GSFGetBuildObjectsSvc.GSFRequest(), GetNotSavedMazePiecesResponseHandler, ErrorHandler);
	}
	/// <summary>
	///  This has a callback for game setup so that we can hide the maze pieces and restart app when done saving
	/// </summary>
	/// <param name="callback"></param>
	public void BuildNotSavedObjects(GSFSession.CallResponseHandler callback)
	{
		UserServiceCall(GSFService.GET_BUILD_OBJECTS, new GSFGetBuildObjectsSvc.GSFRequest(), callback, ErrorHandler);
	}

	/// <summary>
	/// This method gets all the maze pieces for the editing of the maze
	/// </summary>
	public void GetAllMazePieces()
	{
		// Both branches give the same value as yardPlayerId, since the two ids are equal whenever
		// the first branch is not taken.
		GSFOID inPlayerId = (ZoneManager.Instance.yardPlayerId != playerId) ? ZoneManager.Instance.yardPlayerId : playerId;
		GSFPlayerMazeCriteria gsfPlayerMazeCriteria = new GSFPlayerMazeCriteria();
		gsfPlayerMazeCriteria.playerID = inPlayerId;
		UserServiceCall(GSFService.GET_PLAYER_MAZES_SERVICE, new GSFGetPlayerMazesSvc.GSFRequest(gsfPlayerMazeCriteria, inPlayerId), GetAllMazePiecesHandler, ErrorHandler);
	}

	/// <summary>
	/// Build all the savedmazePieces in playermaze
	/// </summary>
	/// <param name="playerMazeId">The inPlayer id</param>
	public void BuildSavedObjects(GSFOID playerMazeId)
	{
		GSFOID inPlayerId = (ZoneManager.Instance.yardPlayerId != playerId) ? ZoneManager.Instance.yardPlayerId : playerId;
		UserServiceCall(GSFService.GET_MAZE_PIECES_BY_PLAYERMAZE_ID, new GSFGetMazePiecesByPlayerMazeIdSvc.GSFRequest(mazeId, inPlayerId), GetSavedMazePiecesResponseHandler, ErrorHandler);
	}

	/// <summary>
	/// This method tells the server to start editing the maze
	/// </summary>
	/// <param name="playerMazeId">The playermazid of the maze that needs editing</param>
	public void StartEditMaze(GSFOID playerMazeId)
	{
		UserServiceCall(GSFService.START_MAZE_EDIT, new GSFStartMazeEditSvc.GSFRequest(playerMazeId), GetStartEditMazeResponseHandler, ErrorHandler);
	}

	/// <summary>
	/// This method gets the mazeId for the current playerId
	/// </summary>
	public void GetMazeId()
	{
		GetMazeId(playerId);
	}
	/// <summary>
	/// This method gets the mazeId
	/// </summary>
	/// <param name="playerId">The playerId that we need to get the inPlayer maze of. NEEDS TO BE PLAYER ID, not INPLAYER ID</param>
	public void GetMazeId(GSFOID playerId)
	{
		// A null playerId, or the home maze's own player, uses the cached home maze and makes no
		// server call.
		if (playerId == ZoneManager.Instance.homeMaze.playerId || playerId == null)
		{
			// we already have the info
			mazeId = ZoneManager.Instance.homeMaze.oid;

			//  this tells the app to load a new scene according to the state
			//  the guts are in BuilderGameSetup
            NotificationService<GSFOID>.Notify("MazeIdEvent", mazeId);
		}
		else
		{
			// gets your inPlayer maze
			UserServiceCall(GSFService.HOME_MAZE_SERVICE, new GSFGetHomeMazeSvc.GSFRequest(playerId), GetMazeIdResponseHandler, ErrorHandler);
		}
	}

	/// <summary>
	/// This method gets all the maze items for the current inPlayer maze
	/// </summary>
	/// <param name="playerMazeId">The playermazeid of the current inPlayer maze</param>
	/// <param name="playerId">The playerId (not the inPlayerId) of the current inPlayer maze</param>
	public void GetMazeItems(GSFOID playerMazeId, GSFOID playerId)
	{
		UserServiceCall(GSFService.GET_MAZE_ITEMS_SERVICE, new GSFGetMazeItemsSvc.GSFRequest(playerMazeId, playerId), GetMazeItemsResponseHandler, ErrorHandler);
	}

	/// <summary>
	/// This method gets the count of the maze items
	/// </summary>
	/// <param name="playerMazeId">The playermazeid of the current inPlayer maze</param>
	/// <param name="playerId">The playerId (not the inPlayerId) of the current inPlayer maze</param>
	public void GetMazeItemsCount(GSFOID playerMazeId, GSFOID playerId)
	{
		UserServiceCall(GSFService.GET_MAZE_ITEMS_SERVICE, new GSFGetMazeItemsSvc.GSFRequest(playerMazeId, playerId), GetMazeItemsCountResponseHandler, ErrorHandler);
	}

	/// <summary>
	/// This method gets all the maze items for the current inPlayer maze
	/// </summary>
	/// <param name="playerMazeId">The playermazeid of the current inPlayer maze</param>
	/// <param name="playerId">The playerId (not the inPlayerId) of the current inPlayer maze</param>
	public void EmptyAllMazeItems(GSFOID playerMazeId, GSFOID playerId)
	{
		UserServiceCall(GSFService.GET_MAZE_ITEMS_SERVICE, new GSFGetMazeItemsSvc.GSFRequest(playerMazeId, playerId), EmptyAllMazeItemsResponseHandler, ErrorHandler);
	}

	/// <summary>
	/// Once an item has been placed, it will save the item to the persistence layer on the server
	/// </summary>
	/// <param name="inventoryId">The ItemID from the CMS self inventory</param>
	/// <param name="playerMazePieceId">The hotspot that it is placed on in maze piece form</param>
	/// <param name="slotId">The maze slot id where the item is located</param>
	/// <param name="position">The 3d XYZ position vector</param>
	/// <param name="rotation">The "tilt" the item is on, ie the rotation</param>
	/// <param name="attributes">The attributes, one of them has to be "gameObjectName:_NAME_OF_TEH_GAMEOBJECT_"
	/// which will be used during startup to rebuild the complex data from the game asset</param>
	public void PlaceMazeItem(GSFOID inventoryId, GSFOID playerMazePieceId, GSFOID slotId, GSFObjectPosition position, string rotation, List<string> attributes)
	{
		// An item already placed in this session is only queued as a move. It is sent later by
		// SaveMovedItems.
		if(BuilderOptions.Instance.builderState.itemList.Contains(inventoryId))
		{
			MoveMazeItem(inventoryId, playerMazePieceId, slotId, position, rotation);
		}
		else
		{
			BuilderOptions.Instance.builderState.itemList.Add(inventoryId);
			UserServiceCall(GSFService.PLACE_MAZE_ITEM_SERVICE, new GSFPlaceMazeItemSvc.GSFRequest(inventoryId, mazeId, playerMazePieceId, slotId, rotation, position, attributes), PlaceMazeItemResponseHandler, ErrorHandler);
		}
	}

	public void RemoveMazeItem(GSFOID inventoryId)
	{
		if(mChangedItems.ContainsKey(inventoryId))
		{
			mChangedItems.Remove(inventoryId);
		}

		if(BuilderOptions.Instance.builderState.itemList.Contains(inventoryId))
		{
			BuilderOptions.Instance.builderState.itemList.Remove(inventoryId);
		}

		// A non-null parentPioId means the item is attached to another item, so it is detached
		// locally and removed with the detach service. An id the inventory does not know fails
		// here.
		if(InventoryManager.Instance.GetItemById(inventoryId).playerItem.parentPioId != null)
		{
			PlaceableMazeItem.UpdateDetachedItemBase(inventoryId);
			// The 0 passed with the detach request is fixed for every removal.
			UserServiceCall(GSFService.REMOVE_DETACH_MAZE_ITEM, new GSFRemoveAndDetachMazeItemSvc.GSFRequest(inventoryId, 0), RemoveAndDetachItemResponseHandler, ErrorHandler);
		}
		else
		{
			UserServiceCall(GSFService.REMOVE_MAZE_ITEM, new GSFRemoveMazeItemSvc.GSFRequest(inventoryId), RemoveMazeItemResponseHandler, ErrorHandler);
		}
	}

	public void AttachSingleItem(GSFOID parentID, GSFOID inventoryID, int ordinal, bool sameParent)
	{
		// Only an item already known to this session records a move. A new item is just
		// registered. The attach request is sent in both cases.
		if(BuilderOptions.Instance.builderState.itemList.Contains(inventoryID))
		{
			MoveAttachedItem(parentID, inventoryID, ordinal, sameParent);
		}
		else
		{
			BuilderOptions.Instance.builderState.itemList.Add(inventoryID);
		}

		UserServiceCall(GSFService.ATTACH_SINGLE_ITEM, new GSFAttachSingleItemSvc.GSFRequest(parentID, inventoryID, ordinal), AttachSingleItemResponseHandler, ErrorHandler);
	}

	#region OMIT
	/// <summary>
	/// Houses go to the front and everything else keeps its order. With items [A, H1, B, H2], where
	/// H1 and H2 are houses, the result is [H2, H1, A, B], so houses end up in reverse order.
	/// </summary>
	private List<ItemBase> SortMazeItems(List<ItemBase> mazeItems)
	{
		// houses get spawned first
		List<ItemBase> sortedMazeItems = new List<ItemBase>();
		foreach (ItemBase mi in mazeItems)
		{
			bool isHouse = false;
			// Any category whose name matches House marks the item as a house.
			foreach (GSFItemCategory category in mi.playerItem.item.itemCategories)
			{
				if (category.name == ItemCategory.House.ToString())
				{
					isHouse = true;
					break;
				}
			}

			if (isHouse)
			{
				sortedMazeItems.Insert(0, mi);
			}
			else
			{
				sortedMazeItems.Add(mi);
			}
		}

		return sortedMazeItems;
	}
	#endregion OMIT

	/// <summary>
	/// Placeholder for the removal of the entire maze; it currently does nothing.
	/// </summary>
	public void RemoveMazePiece()
	{
	}
	#endregion Method Calls


	#region Service Response Handlers

	private void GetAllMazePiecesHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetPlayerMazesSvc.GSFResponse res = (GSFGetPlayerMazesSvc.GSFResponse)response.Body;

		foreach(GSFPlayerMaze playerMaze in res.mazes)
		{
			if(playerMaze.name == "maze.interior.home")
			{
				break;
			}
		}
		// Listeners are told that the mazes have loaded, whatever the response contains.
		NotificationService<bool>.Notify("LoadedAllMazePieces", true);
	}

	void GetSaveMazeResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFEndMazeEditSvc.GSFResponse res = (GSFEndMazeEditSvc.GSFResponse)response.Body;
		NotificationService<List<GSFPlayerMazePiece>>.Notify("SaveMazeItemEvent", res.playerMaze.mazePieces);
		NotificationService<bool>.Notify("MazeSavedBeforeLogout", true);
	}

	// this gets called when you hit the save button
	public void GetNotSavedMazePiecesResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetBuildObjectsSvc.GSFResponse res = (GSFGetBuildObjectsSvc.GSFResponse)response.Body;
		NotificationService<List<GSFPlayerBuildObject>>.Notify("BuildMazePiecesEvent", res.playerBuildObjects);
	}

	private void GetSavedMazePiecesResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{

	}

	// this gets called when you first get to the yard
	void GetStartEditMazeResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		// Setting this flag is what allows StartSaveProcess to go ahead.
		isMazeLoded = true;
		GSFStartMazeEditSvc.GSFResponse res = (GSFStartMazeEditSvc.GSFResponse)response.Body;
		// This stored maze is the one StartSaveProcess renames and saves.
		playerMaze = res.playerMaze;
		NotificationService<List<GSFPlayerMazePiece>>.Notify("StartEditMazeEvent", res.playerMaze.mazePieces);
	}

	void GetMazeIdResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetHomeMazeSvc.GSFResponse res = (GSFGetHomeMazeSvc.GSFResponse)response.Body;
		// The id is broadcast so the scene can load according to the builder state.
		mazeId = res.maze.oid;
		mazeId = res.maze.oid;


		//  this tells the app to load a new scene according to the state
		//  the guts are in BuilderGameSetup
		NotificationService<GSFOID>.Notify("MazeIdEvent", mazeId);
	}

	// this gets called when you first get to the yard
	private void GetMazeItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetMazeItemsSvc.GSFResponse res = (GSFGetMazeItemsSvc.GSFResponse)response.Body;

		if (res == null)
		{
			Debug.LogError("RES IS NULL!!!!");
		}
		if (res.mazeItems == null)
		{
			Debug.LogError("MazeItems is null!");
		}

		List<ItemBase> mazeItems = new List<ItemBase>();
		if (res.mazeItems != null)
		{
			foreach (GSFPlayerItem pItem in res.mazeItems)
			{
				ItemBase item = BuildMazeItem(pItem);
				if (item != null)
				{
					mazeItems.Add(item);
				}
			}
		}

		NotificationService<List<ItemBase>>.Notify("MazeItemEvent", SortMazeItems(mazeItems));
	}

	/// <summary>
	/// Reuses the inventory entry and refreshes its server data, or builds a new item when the id
	/// is unknown.
	/// </summary>
	private ItemBase BuildMazeItem(GSFPlayerItem pItem)
	{
		ItemBase item = InventoryManager.Instance.GetItemById(pItem.oid);

		if (item == null)
		{
			item = InventoryManager.Instance.BuildGSFItem(pItem, false);
		}
		else
		{
			item.playerItem = pItem;
		}

		return item;
	}

	private void GetMazeItemsCountResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetMazeItemsSvc.GSFResponse res = (GSFGetMazeItemsSvc.GSFResponse)response.Body;
		// Reads mazeItems.Count directly, so a null list is not allowed here.
		NotificationService<int>.Notify("MazeItemCountEvent", res.mazeItems.Count);
	}

	private void EmptyAllMazeItemsResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFGetMazeItemsSvc.GSFResponse res = (GSFGetMazeItemsSvc.GSFResponse)response.Body;

		foreach (GSFPlayerItem pItem in res.mazeItems)
		{
			ItemBase item = InventoryManager.Instance.GetItemById(pItem.oid);

			if(item == null)
			{
				item = InventoryManager.Instance.BuildGSFItem(pItem, false);
			}
			else
			{
				item.playerItem = pItem;
			}

			// Each item is returned to the inventory before its remove request is sent and its
			// scene object destroyed.
			InventoryManager.Instance.AddToInventoryList(item);
			if (item.placeableObject != null)
			{
				PlaceableMazeItem pmi = item.placeableObject.GetComponent<PlaceableMazeItem>();
				// Only items that still have a scene object send a remove request from here.
				RemoveMazeItem(pmi.inventoryId);
			}
			BuilderOptions.Instance.yardItems.Remove(item.playerItem.oid);
			GameObject.Destroy(item.placeableObject);
		}
		// Once everything has been emptied, the default wallpapers are applied.
		Wallpapers.ApplyDefaultWallpapers();
	}

	void PlaceMazeItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFPlaceMazeItemSvc.GSFResponse res = (GSFPlaceMazeItemSvc.GSFResponse)response.Body;

		// A failed placement is only logged. The inventory grid is refreshed only on success.
		if (!res.isUpdated)
		{
			Debug.LogWarning("Could not place maze item!");
		}
		else
		{
			USPopulateInventoryGrid.Instance.RepopulateGrid();
		}
	}

	void RemoveMazeItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFRemoveMazeItemSvc.GSFResponse res = (GSFRemoveMazeItemSvc.GSFResponse)response.Body;

		if (!res.isUpdated)
		{
			Debug.LogWarning("Could not remove maze item!");
		}
		else
		{
			USPopulateInventoryGrid.Instance.RepopulateGrid();
		}

		GSFRemoveMazeItemSvc.GSFRequest gsfReq = request.Body as GSFRemoveMazeItemSvc.GSFRequest;

		// DetachedItem is sent whether or not the removal succeeded.
		NotificationService<GSFOID>.Notify("DetachedItem", gsfReq.inventoryID);
		// Notifying this here will cause an issue if the maze items are being queued to load, because the item WILL NOT be loaded before
		// the attaching starts (this is intentional behavior).. so you will get an error saying "Error loading autoqueued: XXXXXX"
		// where XXXXXX is the item oid.  Error is benign.
	}

	void AttachSingleItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		USPopulateInventoryGrid.Instance.RepopulateGrid();
	}

	void AttachAndPlaceItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		USPopulateInventoryGrid.Instance.RepopulateGrid();
	}

	void RemoveAndDetachItemResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFRemoveAndDetachMazeItemSvc.GSFResponse res = (GSFRemoveAndDetachMazeItemSvc.GSFResponse)response.Body;

		if(!res.isUpdated)
		{
			Debug.LogWarning("Could not remove maze item!");
		}
		USPopulateInventoryGrid.Instance.RepopulateGrid();

		GSFRemoveAndDetachMazeItemSvc.GSFRequest gsfReq = request.Body as GSFRemoveAndDetachMazeItemSvc.GSFRequest;

		// As with plain removal, DetachedItem is sent even when the server reports no update.
		NotificationService<GSFOID>.Notify("DetachedItem", gsfReq.inventoryID);
		// Notifying this here will cause an issue if the maze items are being queued to load, because the item WILL NOT be loaded before
		// the attaching starts (this is intentional behavior).. so you will get an error saying "Error loading autoqueued: XXXXXX"
		// where XXXXXX is the item oid.  Error is benign.
	}

	#endregion Service Response Handlers
}
