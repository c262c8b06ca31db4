using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
public class PlaceableMazeItem : MonoBehaviour 
{
    public GSFOID inventoryId;
    GameObject mOldMount = null;
    public ItemBase parentObject;
    public bool moved = false;
    public static string cAttachItems = "AttachItems";
    /// <summary>
    /// Used by toys like bags etc
    /// </summary>
    public void ItemPickedUp()
    {
        // we are grabbing a piece from a surface, need to make sure the surface is ultimately set to not occupied
        if(mOldMount != null)
        {
            USDecoration deco = mOldMount.GetComponent<USDecoration>();
            deco.SetOccupied(false);
            mOldMount = null;
        }

        // Here we've actually picked up the piece that is sitting on the piece that might be occupied so
        // we need to change the occupation status.
        ItemDragBack dragItem = base.gameObject.GetComponent<ItemDragBack>();
        if(dragItem == null)
        {
            dragItem = base.gameObject.AddComponent<ItemDragBack>();
        }
        dragItem.item = parentObject;
        dragItem.InitDrag();
    }
    /// <summary>
    /// This runs every frame for house items so waiting child items get resolved once the house
    /// exists.
    /// </summary>
    public void Update()
    {
        if(parentObject != null && parentObject.categories.Contains(ItemType.House))
        {
            House h = InventoryManager.Instance.GetHouseById(parentObject.playerItem.oid);
            if(h != null)
            {
                h.CheckWaitingChildItems();
            }    
        }
    }
    /// <summary>
    /// Moves item per sync request; in particular, this message is for when item is being edited by someone else
    /// but not saved yet. 
    /// </summary>
    public void SyncMoveItem(GSFChangeObjectNotify.GSFRequest notify)
    {
        // Notifications reach every placed item, so each item ignores those meant for another
        // instance.
        if (inventoryId != notify.instanceId)
        {
            return;
        }
        
        // Positions travel as integer thousandths of a unit, so 1234 arrives as 1.234. PlaceItem
        // encodes them the same way.
        gameObject.transform.position = new Vector3(notify.pos.x/1000.0f, notify.pos.y/1000.0f, notify.pos.z/1000.0f);
        // The sender must include a "Rotation" entry in the state, or this lookup fails.
        Quaternion q = AffinityConversion.QuaternionFromString(notify.state["Rotation"]);
        gameObject.transform.rotation = q;
    }
    
    public void SyncRemoveItem(GSFRemoveObjectNotify.GSFRequest notify)
    {
        if (inventoryId != notify.instanceId)
        {
            return;
        }
        
        // need to stand up the player if they are sitting on this object
        if (LDScriptManager.Instance.playerMounted)
        {
            LDScriptManager.Instance.PlayerStandUp(PlayerController.Instance.transform.parent.gameObject);
        }        

        // DestroyImmediate removes the object now rather than at the end of the frame. This only
        // happens after the player has stood up.
        GameObject.DestroyImmediate(gameObject);
    }

    public void ReplaceItem()
    {
        Debug.Log("Replacing maze item");
        if (inventoryId != null)
        {          
            FootPrint f = GetComponent<FootPrint>();
            if (f != null)
            {
                f.MouseRelease();
            }
            
            // There is the possibility that the item we are seting up has sub components
            // that apply to slots that are child slots of the root.
            PlaceableMazeItem[] mi = gameObject.GetComponentsInChildren<PlaceableMazeItem>();

            if (mi != null)
            {
                foreach (PlaceableMazeItem o in mi)
                {
                    // GetComponentsInChildren also returns this component, and comparing positions
                    // skips it. A child sitting exactly at the root's position is skipped too.
                    if (o.transform.position != transform.position)
                    {
                        // we need to replace the item in its original position
                        o.ReplaceItem();
                    }
                }
            }
        }
        else
        {
            Debug.LogWarning("Maze Item is null.");
        }        
    }
    public void PlaceItem()
    {
        if (inventoryId != null)
        {            
            FootPrint f = GetComponent<FootPrint>();
            if (f != null)
            {
                f.MouseRelease();
            }
            GSFObjectPosition gfsPos = new GSFObjectPosition();
            // Casting truncates toward zero, so x = 1.2345 is sent as 1234.
            gfsPos.x = (int)(gameObject.transform.position.x*1000.0f);
            // Y gets one extra thousandth, so y = 0.5 is sent as 501 rather than 500.
            gfsPos.y = (int)(gameObject.transform.position.y*1000.0f + 1);
            gfsPos.z = (int)(gameObject.transform.position.z*1000.0f);

            List<string> zoneNameList = new List<string>();
            
            zoneNameList.Add(BuilderState.mPlayerArea.name);
            // Rotation is sent as text with two decimals and a decimal point in every culture, for
            // example "(0.00, 0.71, 0.00, 0.71)". Precision below 0.01 is lost.
            string rot =  String.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2}, {3:F2})", gameObject.transform.rotation.x, gameObject.transform.rotation.y, gameObject.transform.rotation.z, gameObject.transform.rotation.w);
            MazeManager.Instance.PlaceMazeItem(inventoryId, null, null, gfsPos, rot, zoneNameList);
    
            // There is the possibility that the item we are seting up has sub components
            // that apply to slots that are child slots of the root.
            PlaceableYardObject[] yo = gameObject.GetComponentsInChildren<PlaceableYardObject>();

            if (yo != null)
            {
                foreach (PlaceableYardObject o in yo)
                {
                    // The position check skips this object itself, which would otherwise recurse
                    // into PlaceItem forever.
                    if (o.transform.position != transform.position)
                    {
                        o.PlaceItem();
                    }
                }
            }

            // The event fires only for this one item id placed in the "BloomYard" area. Placing it
            // anywhere else or placing any other item does nothing extra.
            if (parentObject.playerItem.item.oid.ToLong() == 289919226014955710L &&
                BuilderState.mPlayerArea.name == "BloomYard")
            {
                RuleEngineEventManager.Instance.PerformEvent(new GSFOID(322570323314326242L), null, parentObject.playerItem.item.oid, null);
            }
        }
        else
        {
            Debug.LogWarning("Yard Item is null.");
        }        
        
    }
    public void AttachAndPlaceItem(GameObject mount)
    {            
        USDecoration deco = mount.GetComponent<USDecoration>();
        if(inventoryId != null && deco != null)
        {         
            // The previous mount is captured before mOldMount is reassigned. The save call needs
            // to know whether the mount changed.
            GameObject oldMount = mOldMount;

            // Set the occupied flag on our current placeable location
            if(mount != mOldMount)
            { 
                // The surface being left is freed before the new one is marked occupied, so only
                // one surface is ever held at a time.
                if(mOldMount != null)
                {
                    USDecoration df = mOldMount.GetComponent<USDecoration>();
                    df.SetOccupied(false);
                }        
                mOldMount = mount;
                deco.SetOccupied(true);
            }

            // returns the id of the parent that is new for this pioId
            GSFOID newParentId = AttachItemToParent(mount, deco.ordinal);
            // Null means no PlaceableMazeItem was found above the mount. The item is then saved as
            // a plain placement instead of an attachment.
            if(newParentId == null)
            {
                // we are back in the yard, need to clear out the attached entries
                PlaceItem();
                return;
            }

            MazeManager.Instance.AttachSingleItem(newParentId, inventoryId, deco.ordinal, (oldMount == mount));
        }
        else
        {
            Debug.LogWarning("Yard Item is null.");
        }
    }

    private GSFOID AttachItemToParent(GameObject go, int ordinal)
    {        
        PlaceableMazeItem placeable = null;
        if(go != null)
        {
            // need to find the root placeable
            for(Transform t = go.transform; t != null && placeable == null; t = t.gameObject.transform.parent)
            {
                placeable = t.gameObject.GetComponent<PlaceableMazeItem>();
            }
        }
        if(placeable != null)
        {
            AttachItem(placeable.gameObject, gameObject, ordinal);
            return placeable.inventoryId;
        }

        return null;
    }
    public static void AttachItem(GameObject parent, GameObject target, int ordinal = -1)
    {
        if(parent != null)
        {
            GameObject attachedParent = null;

            // Attached children are grouped under one "AttachItems" child, which is created the
            // first time something is attached.
            Transform t = parent.transform.Find(PlaceableMazeItem.cAttachItems);
            if(t != null)
            {
                attachedParent = t.gameObject;
            }
            else
            {
                attachedParent = new GameObject(PlaceableMazeItem.cAttachItems);
                attachedParent.transform.parent = parent.transform;
            }

            Transform foundChild = attachedParent.transform.FindChild(target.transform.name);
            // A different object with the same name is removed first. Destroy is deferred, so both
            // exist until the frame ends.
            if(foundChild != null && foundChild != target.transform)
            {
                // happens after picking up a toy and laying it down.. we need to get out of the way
                // before we re-attach our new one
                GameObject.Destroy(foundChild.gameObject);
            }

            target.transform.parent = attachedParent.transform;

            // Ordinal of -1 can be ignored if we are simply setting the parent for other purposes
            // this simply keeps the local item info updated with data
            if(ordinal != -1)
            {
                PlaceableMazeItem pmiHost = parent.GetComponent<PlaceableMazeItem>();
                PlaceableMazeItem pmiGuest = target.GetComponent<PlaceableMazeItem>();
                if(pmiHost != null && pmiGuest != null)
                {
                    // The guest is removed from its old parent's list before being added to the
                    // new one, so it is not listed under two parents.
                    UpdateDetachedItemBase(pmiGuest.inventoryId);
                    UpdateAttachedItemBase(pmiHost.inventoryId, pmiGuest.inventoryId, ordinal);
                }
            }
        }
    }

    public static void UpdateAttachedItemBase(GSFOID parent, GSFOID target, int ordinal)
    {
        ItemBase foundParent = InventoryManager.Instance.GetItemById(parent);
        ItemBase foundTarget = InventoryManager.Instance.GetItemById(target);
        if(foundParent != null && foundTarget != null)
        {
            foundTarget.playerItem.parentPioId = parent;
            foundTarget.playerItem.ordinal = ordinal;

            // The list is created lazily because items that have never had attachments may carry
            // null.
            if(foundParent.playerItem.attachedItems == null)
            {
                foundParent.playerItem.attachedItems = new List<GSFPlayerItem>();
            }
            foundParent.playerItem.attachedItems.Add(foundTarget.playerItem);
        }
    }

    public static void UpdateDetachedItemBase(GSFOID inventoryId)
    {
        ItemBase foundTarget = InventoryManager.Instance.GetItemById(inventoryId);
        // Both lookups must succeed. A target with no parent, or a parent that cannot be found,
        // leaves the data untouched.
        ItemBase foundParent = foundTarget != null ? InventoryManager.Instance.GetItemById(foundTarget.playerItem.parentPioId) : null;
        if(foundTarget != null && foundParent != null)
        {
            foundParent.playerItem.attachedItems.Remove(foundTarget.playerItem);
            foundTarget.playerItem.parentPioId = null;
        }
    }
}
