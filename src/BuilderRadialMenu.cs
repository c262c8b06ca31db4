/*
 * Runs the builder's radial menu for one selected object and routes its button events to actions
 * on that object. OnInit takes the object from RadialMenuManager's selection into mGameObject, and
 * SetCallBacks binds the six event names to their handlers. The rotate handler attaches a snapping
 * mover if the object has none, and Close destroys whatever mover mScript holds. Deletion returns
 * the object to inventory, removes it from the maze and yard records and destroys it. For maze
 * items, every nested maze item is handled the same way, with a confirmation first when items sit
 * on top.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuilderRadialMenu : RadialMenu
{
    private const string mPuzzleEventName = "Puzzle: Click";
    private const string mEffectsEventName = "Effects: Click";
    private const string mRotateVerticalDownEventName = "RotateVertical: Down";
    private const string mRotateVerticalUpEventName = "RotateVertical: Up";
    private const string mMoveEventName = "Move: Click";
    /// <summary>
    /// Bound to DeletePiece, which returns the object to inventory as well as destroying it.
    /// </summary>
    private const string mDeleteEventName = "AddToInventory: Click";
    private bool mDelete = false;
    /// <summary>
    /// Object the menu was opened for, captured in OnInit; it stays null if nothing was selected
    /// then, and every handler except MovePiece acts on it.
    /// </summary>
    private GameObject mGameObject = null;
    /// <summary>
    /// Mover found on or attached to the object by RotateVerticalDown; Close destroys whatever this
    /// holds, so a mover kept here lives only while the menu is open.
    /// </summary>
    private BuilderMovableObject mScript = null;

    public DecorationCamera mOrbitScript;

    /// <summary>
    /// Setting this hands the component to the menu, and Close will destroy it.
    /// </summary>
    public BuilderMovableObject currentScript
    {
        get
        {
            return mScript;
        }
        set
        {
            mScript = value;
        }
    }

    /// <summary>
    /// Hit test that starts from the menu's owner widget and searches down its widget tree.
    /// </summary>
    public bool isMouseOver()
    {
        return isMouseOverHelper(owner);
    }

    /// <summary>
    /// Depth-first: a widget whose rect holds the mouse returns true for Source and false for
    /// Ignore, and with any other handling asks its children, stopping at the first hit. A widget
    /// not under the mouse returns false without visiting its children, so a child lying outside
    /// its parent's rect is never found.
    /// </summary>
    private bool isMouseOverHelper(UIWidget widget)
    {
        Rect rec = widget.region.rect;

        // Dividing by the resolution scale brings the mouse into the widgets' units; at scale 2, a
        // mouse at pixel 400 is compared as 200.
        if (rec.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale))
        {
            if (widget.eventHandling == (uint) UIHitTest.Request.Source)
            {
                return true;
            }
            else if (widget.eventHandling == (uint) UIHitTest.Request.Ignore)
            {
                return false;
            }
            else
            {
                foreach (UIWidget child in widget.children)
                {
                    if (isMouseOverHelper(child))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public override void OnInit()
    {
        if (RadialMenuManager.Instance != null && RadialMenuManager.Instance.selectedObj != null)
        {
            // Clearing this flag marks the pending menu creation as done once the selected object
            // has been captured.
            RadialMenuManager.Instance.startedCreatingBuilderMenu = false;
            mGameObject = RadialMenuManager.Instance.selectedObj;

        }

        base.OnInit();
    }

    /// <summary>
    /// Each event-name constant is paired with one handler; a widget event must use exactly that
    /// string to reach it.
    /// </summary>
    public override void SetCallBacks()
    {
        AssignCallback(mPuzzleEventName, ChoosePuzzle);
        AssignCallback(mEffectsEventName, ChooseEffects);
        AssignCallback(mRotateVerticalDownEventName, RotateVerticalDown);
        AssignCallback(mRotateVerticalUpEventName, RotateVerticalUp);
        AssignCallback(mMoveEventName, MovePiece);
        AssignCallback(mDeleteEventName, DeletePiece);
    }

    private void ChoosePuzzle(System.Object param)
    {
    }

    private void ChooseEffects(System.Object param)
    {
    }

    /// <summary>
    /// Puts the builder in rotate mode and rotates the object, reusing its mover or attaching a
    /// snapping one. The handler reads both mGameObject and the manager's current selection, so
    /// both must refer to the same object.
    /// </summary>
    private void RotateVerticalDown(System.Object param)
    {
        if (RadialMenuManager.Instance.selectedObj == null)
        {
            return;
        }
        BuilderOptions.Instance.movementMode = BuilderOptions.MovementMode.Rotate;

        mScript = mGameObject.GetComponent<BuilderMovableObject>();
        if (mScript == null)
        {
            ItemBase item = null;
            // Item data comes from the yard-object component if present, else from the maze-item
            // component.
            if (RadialMenuManager.Instance.selectedObj.GetComponent<PlaceableYardObject>() != null)
            {
                item = RadialMenuManager.Instance.selectedObj.GetComponent<PlaceableYardObject>().parentObject;
            }
            else
            {
                item = RadialMenuManager.Instance.selectedObj.GetComponent<PlaceableMazeItem>().parentObject;
            }

            // Roof decorations get no FootPrint; every other item gets one, reusing an existing
            // component rather than adding a second.
            if (item != null && !item.categories.Contains(ItemType.RoofDecoration))
            {
                FootPrint fp = RadialMenuManager.Instance.selectedObj.GetComponent<FootPrint>();
                if (fp == null)
                {
                    fp = RadialMenuManager.Instance.selectedObj.AddComponent<FootPrint>();
                }
            }

            // Stored in mScript, so this mover is destroyed when the menu closes.
            mScript = RadialMenuManager.Instance.selectedObj.AddComponent<BuilderMovableObjectSnap>();
            mScript.item = item;
        }

        mScript.Rotate();
    }

    /// <summary>
    /// On the rotate button's Up event, removes any mover from the object, ending the interaction
    /// RotateVerticalDown began.
    /// </summary>
    private void RotateVerticalUp(System.Object param)
    {
        if (mGameObject.GetComponent<BuilderMovableObject>() != null)
        {
            GameObject.Destroy(mGameObject.GetComponent<BuilderMovableObject>());
        }
    }

    private void MovePiece(System.Object param)
    {
        // Only the mode changes here; for example, MouseStateClick flips the shared first-click
        // flag on presses made in Move mode.
        BuilderOptions.Instance.movementMode = BuilderOptions.MovementMode.Move;
    }

    /// <summary>
    /// Maze items with items on top go through a Yes/No dialog, and other maze items are deleted at
    /// once; yard objects take their own path. The menu closes right away in every case, so with
    /// the dialog the deletion runs later, still through mGameObject.
    /// </summary>
    private void DeletePiece(System.Object param)
    {
        if (mGameObject.GetComponent<PlaceableMazeItem>() != null)
        {

            // The count includes the item's own component and inactive children, so 2 means one
            // nested item, such as a table holding a vase.
            if (mGameObject.GetComponentsInChildren<PlaceableMazeItem>(true).Length > 1)
            {
                ConfirmMessage msgDialog = MessageDialogManager.Instance.Create(MessageDialogManager.MessageType.Confirmation, "Delete items?", "This item contains other items on top. Delete it anyhow?") as ConfirmMessage;
                msgDialog.ConfigureConfirmButton(DeleteMazeItemNotInMazePiece, "Yes");
                // No callback on cancel: answering No leaves everything in place.
                msgDialog.ConfigureCancelButton(null, "No");
            }
            else
            {
                DeleteMazeItemNotInMazePiece();
            }
        }
        else if (mGameObject.GetComponent<PlaceableYardObject>() != null)
        {
            DeleteYardItem();
        }
        
        mDelete = true;
        Close();
    }

    private void DeleteYardItem()
    {
        // The inventory entry is found by the yard object's inventory id, while the maze and yard
        // records are removed by the player item oid.
        ItemBase item = InventoryManager.Instance.GetItemById(mGameObject.GetComponent<PlaceableYardObject>().inventoryId);
        InventoryManager.Instance.AddToInventoryList(item);
        MazeManager.Instance.RemoveMazeItem(item.playerItem.oid);
        BuilderOptions.Instance.yardItems.Remove(item.playerItem.oid);
        GameObject.Destroy(mGameObject);
    }

    private void DeleteMazeItemNotInMazePiece()
    {
        DeleteMazeItem(mGameObject, false);
    }

    /// <summary>
    /// With mazePiece false, each nested PlaceableMazeItem is deleted first with mazePiece true.
    /// The inner calls do not recurse, because GetComponentsInChildren already lists all
    /// descendants. For a table holding a tray holding a cup, the outer call deletes the tray and
    /// the cup directly, then the table.
    /// </summary>
    private void DeleteMazeItem(GameObject gameObject, bool mazePiece)
    {
        if (!mazePiece)
        {
            PlaceableMazeItem[] childItems = gameObject.GetComponentsInChildren<PlaceableMazeItem>(true);

            if (childItems != null)
            {
                foreach (PlaceableMazeItem childItem in childItems)
                {
                    // Every nested item is deleted once before this parent, and each one is
                    // returned to inventory separately.
                    if (childItem.gameObject != gameObject)
                    {
                        DeleteMazeItem(childItem.gameObject, true);
                    }
                }
            }
        }

        // The entry is looked up by the parent item's oid, but the maze record below is removed by
        // the component's inventoryId.
        ItemBase item = InventoryManager.Instance.GetItemById(gameObject.GetComponent<PlaceableMazeItem>().parentObject.playerItem.oid);
        InventoryManager.Instance.AddToInventoryList(item);
        // Reloads the inventory so its grid repopulates with the returned item.
        InventoryManager.Instance.GetInventory(USPopulateInventoryGrid.Instance.OnInventoryLoaded,false);

        MazeManager.Instance.RemoveMazeItem(gameObject.GetComponent<PlaceableMazeItem>().inventoryId);
        BuilderOptions.Instance.yardItems.Remove(item.playerItem.oid);
        // If the player is parented under the object, for example sitting on it, they are stood up
        // first; Unity destroys children along with their parent.
        if (PlayerController.Instance.transform.IsChildOf(gameObject.transform))
        {
            LDScriptManager.Instance.PlayerStandUp(gameObject);
        }
        GameObject.Destroy(gameObject);
    }

    public override void OnStateChange(uint state, bool set)
    {

    }

    /// <summary>
    /// After the base close, drops the menu's mover and unpauses the player in any edit mode except
    /// EditRoom and None.
    /// </summary>
    public override void Close()
    {
        base.Close();

        if (mScript != null)
        {
            GameObject.Destroy(mScript);
            mScript = null;
        }

        if (BuilderOptions.Instance.editMode != BuilderOptions.EditMode.EditRoom && BuilderOptions.Instance.editMode != BuilderOptions.EditMode.None)
        {
            PlayerController.isPaused = false;
        }

        if (mDelete)
        {
            mDelete = false;
        }
    }
}
