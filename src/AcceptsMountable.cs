using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The AcceptsMountable encapsulates the properties and events that can apply to
/// attaching items to a placeableObject.
/// An example of use is Aquarium or Building Equipment.
/// </summary>
public class AcceptsMountable : ItemBehaviour
{	
	/// <summary>
	/// Behaviour for a placed object that holds child items on its USDecoration mount points,
	/// matched by ordinal.
	/// </summary>
	public AcceptsMountable(ItemBase item) : base (item)
	{
		categories.Add(ItemType.AcceptsMountable);
	}
	
	/// <summary>
	/// Keeps track of how many more child items are waiting to be instantiated asynchronously.
	/// </summary>
	private int mWaitingToAdd = 0;
	
	/// <summary>
	/// Mount points found on the placed object, keyed by ordinal.
	/// </summary>
	private Dictionary<int, USDecoration> mounts = new Dictionary<int, USDecoration>();
	
	/// <summary>
	/// Polled every frame while children load; once every asset callback has decremented the
	/// counter it unsubscribes and reruns OnAssetsLoaded so children get attached.
	/// </summary>
	private void TempUpdate(float time)
	{
		if(mWaitingToAdd == 0)
		{
			NotificationService<float>.RemoveListener("FrameUpdate", new CallbackDelegate<float>(TempUpdate));
			
			//call this again now that children are done loading.
			OnAssetsLoaded();
		}
	}
	
	/// <summary>
	/// Loads all child objects of this item first.
	/// </summary>
	/// <param name="callers">
	/// A <see cref="List<ItemBase>"/>
	/// </param>
	/// <param name="parameters">
	/// A <see cref="System.Object[]"/>
	/// </param>
	public override void LoadAssets (List<ItemBase> callers, params object[] parameters)
	{
		// The counter is set to the full child count before any load starts, so each success or
		// error callback must decrement it exactly once or the frame listener never removes
		// itself.
		if(playerItem != null)
		{
			if(playerItem.attachedItems != null)
			{
				if(playerItem.attachedItems.Count > 0)
				{
					mWaitingToAdd = playerItem.attachedItems.Count;
					
					foreach(GSFPlayerItem item in playerItem.attachedItems)
					{
						// Reuses an inventory item when one exists and points it at the saved
						// player item; otherwise builds a new item from the saved data.
						ItemBase itemBase = InventoryManager.Instance.GetItemById(item.oid);
						if(itemBase == null)
						{
							itemBase = InventoryManager.Instance.BuildGSFItem(item, false);
						}
						else
						{
							itemBase.playerItem = item;
						}
						
						DownloadManager.LoadAsset(item.prefab, AttachedItemCallback, typeof(GameObject), itemBase, false, false, ErrorCallback);
					}
					
					//this is tied with the TempUpdate method.
					NotificationService<float>.AddListener("FrameUpdate", new CallbackDelegate<float>(TempUpdate));
				}
			}
		}
		
		// Base loading runs right away without waiting for children; the FrameUpdate poll covers
		// the children.
		base.LoadAssets (callers, parameters);
	}

	/// <summary>
	/// Attaches children first so mounts are marked occupied before any visibility change is
	/// applied.
	/// </summary>
	public override void OnAddedToScene (params object[] parameters)
	{
		AttachChildItems();
		
		//show mount points if there are no child items.
		if(playerItem != null)
		{
			if(playerItem.attachedItems != null)
			{
				if(playerItem.attachedItems.Count > 0)
				{
					// With children present, visibility is driven by a per-item event named from
					// DefaultMountEvent plus the oid; without children the indicators are hidden
					// at once.
					NotificationService<bool>.AddListener(DefaultMountEvent + playerItem.oid.ToString(), ToggleDefaultMountObjectsVisibility);
				}
				else
				{
					ToggleDefaultMountObjectsVisibility(false);
				}
			}
			else
			{
				ToggleDefaultMountObjectsVisibility(false);
			}
		}
		else
		{
			ToggleDefaultMountObjectsVisibility(false);
		}
		
		base.OnAddedToScene (parameters);
	}
	
	/// <summary>
	/// Rebuilds the ordinal-to-mount map; a duplicate ordinal replaces the earlier entry, so only
	/// the last mount found for an ordinal is kept.
	/// </summary>
	private void FindMounts()
	{
		if(placeableObject != null)
		{
			// Passing true includes inactive children, so hidden mount indicators are still found.
			USDecoration[] mnts = placeableObject.GetComponentsInChildren<USDecoration>(true);
			foreach(USDecoration mount in mnts)
			{
				if(!mounts.ContainsKey(mount.ordinal))
				{
					mounts.Add(mount.ordinal, mount);
				}
				else
				{
					mounts[mount.ordinal] = mount;
				}
			}
		}
		else
		{
			Debug.LogError("placeableObject is null");
		}
	}
	
	#region Child Management
	public const string DefaultMountEvent = "ShowDefaultMounts";
	
	public override void OnItemDragInside (UIWidget widget)
	{
		base.OnItemDragInside (widget);
		
		//remove listener after item has been taken out of building equipment.
		NotificationService<bool>.RemoveListener(DefaultMountEvent + playerItem.oid.ToString(), ToggleDefaultMountObjectsVisibility);
	}
	
	/// <summary>
	/// This toggles the default mount indicators which are just gameobjects with USDecoration scripts
	/// attached and are children to the main aquarium object.
	/// </summary>
	/// <param name="visible">
	/// A <see cref="System.Boolean"/>
	/// </param>
	private void ToggleDefaultMountObjectsVisibility(bool visible)
	{
		//find mounts again, they might have been added after this script was initialized.
		FindMounts();
		
		if(placeableObject != null)
		{
			//toggle visibility of all USDecoration children
			foreach (KeyValuePair<int, USDecoration> pair in mounts)
			{
				//only toggle name, icon, and mount indicator
				for(int childIndex = 0; childIndex < pair.Value.transform.childCount; childIndex++)
				{
					//only show if the mount does not currently have a child attached to it.
					if(!visible || !pair.Value.GetOccupiedStatus())
					{
						Transform childTransform = pair.Value.transform.GetChild(childIndex);
						childTransform.gameObject.SetActiveRecursively(visible);
					}
				}
			}
		}
		else
		{
			// The placed object is gone, so the per-item listener is dropped to stop further
			// callbacks.
			NotificationService<bool>.RemoveListener(DefaultMountEvent + playerItem.oid.ToString(), ToggleDefaultMountObjectsVisibility);
		}
	}
	
	/// <summary>
	/// Loads and attaches any child items to their corresponding mounts.
	/// </summary>
	private void AttachChildItems()
	{
		FindMounts();
		
		//reset any possible previous occupied statuses.
		foreach (KeyValuePair<int, USDecoration> pair in mounts)
		{
			if(pair.Value != null)
			{
				pair.Value.SetOccupied(false);
			}
		}
	
		if(playerItem != null)
		{
			if(playerItem.attachedItems != null)
			{
				//items that need to be loaded/attached to mounts.
				foreach(GSFPlayerItem item in playerItem.attachedItems)
				{
					ItemBase itemBase = InventoryManager.Instance.GetItemById(item.oid);
					// Children not yet known to the inventory are skipped silently.
					if(itemBase != null)
					{
						if(mounts.ContainsKey(itemBase.playerItem.ordinal))
						{
							GameObject mount = mounts[itemBase.playerItem.ordinal].gameObject;
							
							if(mount != null && mount.transform != null)
							{
								//move the item so it is in the same square as the mount.
								if(itemBase.playerItem.inventoryPosition == null || itemBase.playerItem.inventoryPosition.objectPosition == null)
								{
									itemBase.playerItem.inventoryPosition = new GSFInventoryPosition();
									itemBase.playerItem.inventoryPosition.objectPosition = new GSFObjectPosition();
								}
								// Positions are stored as integers in thousandths of a unit, e.g.
								// x = 1.2345 becomes 1234, the fraction is cut off toward zero.
								itemBase.playerItem.inventoryPosition.objectPosition.x = (int)(mount.transform.position.x * 1000);
								itemBase.playerItem.inventoryPosition.objectPosition.y = (int)(mount.transform.position.y * 1000);
								itemBase.playerItem.inventoryPosition.objectPosition.z = (int)(mount.transform.position.z * 1000);
								itemBase.playerItem.inventoryPosition.rotation = mount.transform.rotation.ToString();
								
								//load item
								itemBase.AddToScene(true, new List<ItemBase>());
								
								//occupy the mount.
								USDecoration decor = mount.GetComponent<USDecoration>();
								if(decor != null)
								{
									decor.SetOccupied(true);
								}
								
								//attach it to the aquarium.
								if(itemBase.placeableObject != null)
								{
									PlaceableMazeItem.AttachItem(this.placeableObject, itemBase.placeableObject);
								}
							}
							else
							{
								Debug.LogError("mount is null, must be race condition " + item.oid + " " + itemBase.playerItem.ordinal);
							}
						}
						else
						{
							//The item's ordinal does not map to a mount.
							Debug.LogError("The saved ordinal did not match any mount, putting the item back in the inventory");
							// A child whose ordinal has no mount goes back to the inventory and is
							// removed from the maze instead of being placed.
							InventoryManager.Instance.AddToInventoryList(itemBase);
							MazeManager.Instance.RemoveMazeItem(item.oid);
						}
					}
				}
				
				//should hide the mount indicators if there are any child items attached.
				ToggleDefaultMountObjectsVisibility(false);
			}
		}
	}
	
	private void AttachedItemCallback(string path, object gameObj, object param)
	{
		// param is the ItemBase passed to LoadAsset, and the loaded prefab becomes its template.
		ItemBase item = param as ItemBase;
		item.itemTemplate = gameObj as GameObject;
		mWaitingToAdd--;
	}
	
	private void ErrorCallback(string path, object gameObj, object param)
	{
		// On failure a placeholder object is set as the template here, and the counter is still
		// decremented so the wait can finish.
		mItemTemplate = new GameObject("ERROR");
		mWaitingToAdd--;
	}
	#endregion
}
