/*
 * Runs once per activation to handle the left mouse button being let go, deciding what happens to
 * the dragged or selected object and to the open radial menu. In any edit mode other than Play, it
 * ends a Builder move, drops a movable object, or closes or keeps the radial menu. In Play mode,
 * or when BuilderOptions is absent, it opens a radial menu for a clickable object under the cursor
 * by calling the factory passed to the constructor with that object's RadialType. State is shared
 * through the base-class fields Active, gameObjectUnderMouse, movingObject and mFirstClick, and
 * through the RadialMenuManager and BuilderOptions singletons. Every call that gets past the
 * Active check leaves Active false.
 */
using UnityEngine;

public class MouseStateRelease : MouseState
{
    public GameObject gameObjDuringMouseDown;

    /// <summary>
    /// The factory is handed to MouseState; Update later calls it through mCreateRadialType to
    /// build the menu for the clicked object.
    /// </summary>
    public MouseStateRelease(CreateRadialTypeFunc createRadialType)
        : base(createRadialType)
    {
    }

    public override void Update()
    {
        // An inactive state does nothing, so each activation is handled by at most one Update
        // call.
        if (!Active) return;

        GameObject objectWithRadialMenu = null;

        // An object being dragged takes precedence over the selected one when deciding which
        // object the release applies to.
        if (RadialMenuManager.Instance.draggingObject != null)
        {
            objectWithRadialMenu = RadialMenuManager.Instance.draggingObject;
        }
        else
        {
            objectWithRadialMenu = RadialMenuManager.Instance.selectedObj;
        }

        // Releasing over a UI widget clears mFirstClick, which lets the drop branch and the
        // non-maze-item branch below run even on a first click.
        if (UIManager.Instance.widgetUnderMouse != null) 
        {
            mFirstClick = false;
        }

        // All release logic runs only once the button is up; if it is still held, the final else
        // just deactivates the state.
        if (!Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
        {
            if (null != BuilderOptions.Instance && (int)BuilderOptions.Instance.editMode != (int)BuilderOptions.EditMode.Play)
            {
                // In Builder mode with Move selected, a release simply finishes the move and
                // clears the selection, leaving the radial menu untouched.
                if ((int)BuilderOptions.Instance.editMode == (int)BuilderOptions.EditMode.Builder && BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Move
                    && null != movingObject)
                {
                    Active = false;
                    gameObjectUnderMouse = null;
                    movingObject = null;
                    objectWithRadialMenu = null;
                    RadialMenuManager.Instance.selectedObj = null;
                }
                else if ((int)BuilderOptions.Instance.editMode != (int)BuilderOptions.EditMode.Builder && null != objectWithRadialMenu
                    && null != objectWithRadialMenu.GetComponent<BuilderMovableObject>() && false == mFirstClick)
                {
                    // Reached in a non-Builder, non-Play mode when the target still carries
                    // BuilderMovableObject. In Rotate mode, a movable object under the cursor that
                    // is not a maze piece and is neither rotating nor was rotating has its
                    // interaction restarted with isRotating set, so that StartInteraction sees the
                    // rotating flag.
                    if (null != gameObjectUnderMouse && null == gameObjectUnderMouse.GetComponent<PlaceableMazePiece>()
                        && null != gameObjectUnderMouse.GetComponent<BuilderMovableObject>() && BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Rotate
                        && false == gameObjectUnderMouse.GetComponent<BuilderMovableObject>().isRotating && false == gameObjectUnderMouse.GetComponent<BuilderMovableObject>().wasRotating)
                    {
                        gameObjectUnderMouse.GetComponent<BuilderMovableObject>().StopInteraction();
                        gameObjectUnderMouse.GetComponent<BuilderMovableObject>().isRotating = true;
                        gameObjectUnderMouse.GetComponent<BuilderMovableObject>().StartInteraction();
                    }
                    
                    // The dropped-outside flag is set before the component is removed;
                    // Object.Destroy takes effect at the end of the frame, so the component can
                    // still be read this frame.
                    objectWithRadialMenu.GetComponent<BuilderMovableObject>().isDropedOutside = true;
                    if (null != objectWithRadialMenu.GetComponent<BuilderMovableObject>())
                    {
                        Object.Destroy(objectWithRadialMenu.GetComponent<BuilderMovableObject>());
                    }
                    // Unlike the Builder move path, this one leaves RadialMenuManager.selectedObj
                    // set.
                    Active = false;
                    gameObjectUnderMouse = null;
                    movingObject = null;
                }
                else
                {
                    if (null != movingObject && null != movingObject.GetComponent<CollisionDetectionItem>())
                    {
                        // These item types skip all radial menu handling, and the goto jumps past
                        // the firstClickCreate reset.
                        if ((movingObject.GetComponent<CollisionDetectionItem>().itemTypes.Contains(ItemType.RoofDecoration) ||
                             movingObject.GetComponent<CollisionDetectionItem>().itemTypes.Contains(ItemType.Door) ||
                             movingObject.GetComponent<CollisionDetectionItem>().itemTypes.Contains(ItemType.Window) ||
                             movingObject.GetComponent<CollisionDetectionItem>().itemTypes.Contains(ItemType.Fish))) //for certain cases we need just to stop
                        {
                            Active = false;
                            gameObjectUnderMouse = null;
                            movingObject = null;
                            goto dontFindRadialTypeAgain;
                        }
                    }

                    // Maze item pick-ups and first clicks fall through without any action here,
                    // and Active is then cleared at the end of the method.
                    if (false == MazeManager.Instance.pickingUpMazeItem && false == mFirstClick) //do logic for non maze items
                    {
                        // When firstClickCreate is still set, or there is no object, this whole
                        // block is skipped and the flag is consumed below. The first release after
                        // a create therefore only resets the flag.
                        if (false == RadialMenuManager.Instance.firstClickCreate &&
                            null != objectWithRadialMenu) //dude, it's not the first time your adding this it's totaly ok
                        {
                            // && binds tighter than ||, so this reads: not Rotate mode, or (the
                            // object has BuilderRotatable and it is not rotating). A release
                            // during an active rotation falls through to the flag reset.
                            if ((int)BuilderOptions.Instance.movementMode != (int)BuilderOptions.MovementMode.Rotate
                                || null != objectWithRadialMenu.GetComponent<BuilderRotatable>() && false == objectWithRadialMenu.GetComponent<BuilderRotatable>().isRotating)
                            {
                                // StopInteraction runs before the component is destroyed, so the
                                // selected object leaves its interaction before losing
                                // BuilderMovableObject.
                                if (RadialMenuManager.Instance.selectedObj != null &&
                                    RadialMenuManager.Instance.selectedObj.GetComponent<BuilderMovableObject>() != null)
                                {
                                    RadialMenuManager.Instance.selectedObj.GetComponent<BuilderMovableObject>().StopInteraction();
                                    Object.Destroy(RadialMenuManager.Instance.selectedObj.GetComponent<BuilderMovableObject>());
                                }

                                // skipClose keeps the menu and selection in place. It is true when
                                // nothing is under the cursor, or when, in EditRoom mode or the
                                // enum's zero value, the object under the cursor has none of the
                                // five listed components. Example: releasing over empty space
                                // leaves the menu open, but Active is still cleared at the end of
                                // the method.
                                bool skipClose = false;
                                if (gameObjectUnderMouse != null)
                                { 
                                    if ((int)BuilderOptions.Instance.editMode == (int)BuilderOptions.EditMode.EditRoom ||
                                        BuilderOptions.Instance.editMode == default(BuilderOptions.EditMode))
                                    {
                                        if (gameObjectUnderMouse.GetComponent<Properties>() == null &&
                                            gameObjectUnderMouse.GetComponent<USDecoration>() == null &&
                                            gameObjectUnderMouse.GetComponent<PaperMaterial>() == null &&
                                            gameObjectUnderMouse.GetComponent<PlaceableMazeItem>() == null &&
                                            gameObjectUnderMouse.GetComponent<PlaceableYardObject>() == null)
                                        {
                                            skipClose = true;
                                        }
                                    }
                                }
                                else
                                {
                                    skipClose = true;
                                }

                                if (!skipClose)
                                {
                                    if (RadialMenuManager.Instance.activeMenu != null)
                                    {
                                        RadialMenuManager.Instance.activeMenu.Close();
                                    }
                                    RadialMenuManager.Instance.selectedObj = null;
                                    gameObjectUnderMouse = null;
                                    Active = false;
                                }

                                // Jumps past the firstClickCreate reset, which is already false on
                                // this path.
                                goto dontFindRadialTypeAgain;
                            }
                        }
                        RadialMenuManager.Instance.firstClickCreate = false;
                        
                        Active = false;
                    }
                }
            // An empty jump target; execution continues to the unconditional deactivation below.
            dontFindRadialTypeAgain:
                { }
            }
            else if (null == RadialMenuManager.Instance.activeMenu || false == (RadialMenuManager.Instance.activeMenu is BuilderRadialMenu) || ((RadialMenuManager.Instance.activeMenu as BuilderRadialMenu) != null && !(RadialMenuManager.Instance.activeMenu as BuilderRadialMenu).isMouseOver()))
            {
                // This branch is reached in Play mode or without BuilderOptions. It runs unless a
                // BuilderRadialMenu is open with the cursor over it, so a click on that menu does
                // not reselect anything.
                if (null != gameObjectUnderMouse)
                {
                    // The object's Properties is stored on the manager, so the menu built below
                    // can read it; it may be null for objects that have none.
                    RadialMenuManager.Instance.currentScript = gameObjectUnderMouse.GetComponent<Properties>();
                    if (null != RadialMenuManager.Instance.currentScript && true == RadialMenuManager.Instance.currentScript.clickable)
                    {
                        // For the object that is already selected, the menu is rebuilt only when
                        // RadialLayout() returns false.
                        if ((RadialMenuManager.Instance.selectedObj != gameObjectUnderMouse) || (!RadialLayout()))
                        {
                            // Yard objects and maze items never open a menu through this path.
                            if ((null != gameObjectUnderMouse) && (null == gameObjectUnderMouse.GetComponent<PlaceableYardObject>()) && (null == gameObjectUnderMouse.GetComponent<PlaceableMazeItem>()))
                            {
                                // The old menu is closed only when switching to a different
                                // object, not when rebuilding for the same one.
                                if (RadialMenuManager.Instance.activeMenu != null && RadialMenuManager.Instance.selectedObj != gameObjectUnderMouse)
                                {
                                    RadialMenuManager.Instance.activeMenu.Close();
                                }

                                if ((RadialMenuManager.Instance.selectedObj != gameObjectUnderMouse) ||
                                    ((RadialMenuManager.Instance.selectedObj == gameObjectUnderMouse) && (!RadialLayout())))
                                {
                                    RadialMenuManager.Instance.selectedObj = gameObjectUnderMouse;
                                    // The menu type comes from the object's Properties.RadialType,
                                    // and selectedObj is set first so the new menu can find its
                                    // target.
                                    mCreateRadialType(RadialMenuManager.Instance.currentScript.RadialType);
                                }
                            }
                        }
                    }
                    else //Non clickable object is in the way so close our radial menu
                    {
                        //workaround to make sure we are not on garden mode because this gets called when we destroy gardenObjects
                        if (BuilderOptions.Instance != null && !BuilderOptions.Instance.isInterationClicked && null != gameObjectUnderMouse && null == gameObjectUnderMouse.GetComponent<CollisionDetectionItem>())
                        {
                            if (RadialMenuManager.Instance.activeMenu != null)
                            {
                                RadialMenuManager.Instance.activeMenu.Close();
                            }
                        }
                    }
                }
                else
                {
                    // A release over nothing closes any open menu.
                    if (RadialMenuManager.Instance.activeMenu != null)
                    {
                        RadialMenuManager.Instance.activeMenu.Close();
                    }
                }
                Active = false;
            }
            // Also reached after the non-Play branch and when a BuilderRadialMenu is under the
            // cursor, so every release ends with the state inactive.
            Active = false;
        }
        else
        {
            // The button is still held, so the state is deactivated without acting.
            Active = false;
        }

    }
}
