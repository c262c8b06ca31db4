/*
 * Three UI scripts drive aquarium editing: one closes the aquarium view, one arms a pick-up mode,
 * and one performs the pick-up on the next left click. Clicking the net sets the shared
 * BuilderOptions aquarium mode to PickUp. USPickUpUpdate's mouse handler reads that mode and
 * raycasts from the cursor; if the ray hits an item mounted in an aquarium, it frees the item's
 * decoration slot, returns it to inventory and destroys its placed object. Every left click resets
 * the mode to None, so each pick-up needs a fresh click on the net.
 */
using System;
using UnityEngine;

public class USCloseAquarium : USFrameAwareScript
{
    public Aquarium aquarium;
    /// <summary>
    /// Undoes the edit state when this script is destroyed: hides the aquarium edit HUD, turns off
    /// edit mode for the aquarium's placeable object, clears both pause flags and resumes the mini
    /// game.
    /// </summary>
    public override void OnDestroy()
    {
        base.OnDestroy();
        HUDManager.Instance.ToggleAquariumEditHUD(false);
		LDScriptManager.Instance.SetItemBehaviourEditMode(aquarium.placeableObject, false);
		PlayerController.isPaused = false;
		PlayerController.IsUIPaused = false;
		MiniGameManager.Instance.UnpauseGame();
    }
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        if (aquarium != null)
        {
            aquarium.HandleAquariumExit();
        }
        if (parentFrame != null)
        {
            // Setting event handling to None stops the frame from taking further clicks while it
            // fades out.
            parentFrame.eventHandling = (uint)UIWidget.EventHandling.None;
            UIFrame frame = parentFrame as UIFrame;
            // Only a frame already registered as a front frame is removed from that list.
            if (UIManager.Instance.frontFrames != null && UIManager.Instance.frontFrames.Contains(frame))
            {
                UIManager.Instance.RemoveFrontFrame(frame);
            }
            // The fade script takes over destroying the frame, which in turn triggers OnDestroy
            // above.
            parentFrame.AddScript<USFadeOutAndDestroy>();
        }
    }
}

public class USFishingNet : UIScript
{
    public override void OnInit()
    {
        base.OnInit();
        // Initialising the net clears any leftover mode, so pick-up starts disarmed.
        BuilderOptions.Instance.aquariumMode = BuilderOptions.AquariumMode.None;
    }
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        base.OnMouseClick(key, pos);
        // Arms pick-up; USPickUpUpdate acts on the next left mouse-down.
        BuilderOptions.Instance.aquariumMode = BuilderOptions.AquariumMode.PickUp;
    }
}

public class USPickUpUpdate : UIScript
{
    /// <summary>
    /// Raycast length in world units; only colliders within 10 units of the camera are considered.
    /// </summary>
    private static float minDist = 10f;
    public override void OnInit()
    {
        base.OnInit();
        // Registers OnMouseButton with the shared Mouse service; OnDestroy removes it again.
        Mouse.Instance.AddOnButton(10002, OnMouseButton);
    }

    /// <summary>
    /// Walks up the transform hierarchy until it reaches an object whose name contains "OID=" or
    /// the root. It returns that object if one was found, otherwise the original go, and null input
    /// gives null. Example: a collider on a child mesh of "Fish OID=5" resolves to "Fish OID=5"; a
    /// collider with no such ancestor returns itself.
    /// </summary>
    private GameObject GetParentObject(GameObject go)
    {
        if (go == null)
        {
            return null;
        }
        GameObject knownGood = go;

        while(!go.name.Contains("OID=")  && go.transform.parent != null)
        {
            go = go.transform.parent.gameObject;
        }

        if (go.name.Contains("OID="))
        {
            return go;
        }
        return knownGood;

    }
    private bool OnMouseButton(KeyCode key, Vector2 pos, bool down)
    {
        if (down && key == KeyCode.Mouse0)
        {
            if (BuilderOptions.Instance.aquariumMode == BuilderOptions.AquariumMode.PickUp)
            {
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit[] hits = Physics.RaycastAll(ray, minDist);

                foreach (RaycastHit hit in hits)
                {
                    // The hit is resolved to its OID-named root, and that root's parent chain is
                    // then resolved again to find the object it is mounted in.
                    GameObject go = GetParentObject(hit.collider.gameObject);
                    if (go != null)
                    {
                        GameObject mountable = GetParentObject(go.transform.parent != null ? go.transform.parent.gameObject : null);

                        // Only mounts carrying an ObjectIdentifier of aquarium type are handled;
                        // any other hit falls through to the next one.
                        if (mountable != null && mountable.GetComponent<ObjectIdentifier>() != null && mountable.GetComponent<ObjectIdentifier>().objectType == ObjectIdentifier.ObjectType.aquirium)
                        {
                            // When an active mountable is set, items in other aquariums are
                            // skipped by comparing the mount's name with that mountable's string
                            // form.
                            if (InventoryManager.Instance.activeMountable != null)
                            {
                                if (!mountable.name.Equals(InventoryManager.Instance.activeMountable.ToString()))
                                {
                                    continue;
                                }
                            }

                            // Yard objects and maze items follow the same removal sequence; the
                            // first hit that matches either one ends the loop and returns true.
                            var yardObject = go.gameObject.GetComponent<PlaceableYardObject>();
                            if (yardObject != null)
                            {
                                ItemBase item = yardObject.parentObject;

                                RemoveFromMount(item, mountable);
                                NotificationService<bool>.Notify("ShowDefaultMounts" + mountable.name, false);

                                InventoryManager.Instance.AddToInventoryList(item);
                                // The placed object is destroyed after the item is back in the
                                // inventory list, and then the maze record is removed by the
                                // player item's oid.
                                UnityEngine.Object.Destroy(item.placeableObject);
                                MazeManager.Instance.RemoveMazeItem(yardObject.parentObject.playerItem.oid);
                                BuilderOptions.Instance.aquariumMode = BuilderOptions.AquariumMode.None;
                                return true;
                            }

                            var mazeItem = go.gameObject.GetComponent<PlaceableMazeItem>();
                            if (mazeItem != null)
                            {
                                ItemBase item = mazeItem.parentObject;
                                RemoveFromMount(item, mountable);
                                NotificationService<bool>.Notify("ShowDefaultMounts" + mountable.name, false);

                                InventoryManager.Instance.AddToInventoryList(item);
                                UnityEngine.Object.Destroy(item.placeableObject);
                                MazeManager.Instance.RemoveMazeItem(mazeItem.parentObject.playerItem.oid);
                                BuilderOptions.Instance.aquariumMode = BuilderOptions.AquariumMode.None;
                                return true;
                            }
                        }
                    }
                }
            }
            // Any left click, hit or miss, disarms pick-up mode; the handler then returns false.
            BuilderOptions.Instance.aquariumMode = BuilderOptions.AquariumMode.None;
        }

        return false;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        Mouse.Instance.RemoveOnButton(OnMouseButton);
    }
    /// <summary>
    /// Frees the first decoration slot whose ordinal equals the fish's player item ordinal; if none
    /// matches, nothing changes.
    /// </summary>
    void RemoveFromMount(ItemBase fish, GameObject aquariumObject)
    {
        foreach (USDecoration d in aquariumObject.GetComponentsInChildren(typeof(USDecoration)))
        {
            if (d.ordinal == fish.playerItem.ordinal)
            {

                d.SetOccupied(false);
                return;
            }
        }
    }
}
