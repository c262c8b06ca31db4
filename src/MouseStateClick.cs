/*
 * Handles one left-button press while Active. Outside Play mode and away from the inventory dock,
 * it attaches and starts a mover on clickable items, and it opens a radial menu for the object or
 * closes the current one. After the press it records the pressed object as the moving object for
 * the drag state, clears the object under the mouse and deactivates itself, so each activation
 * handles exactly one press.
 */
using UnityEngine;

public class MouseStateClick : MouseState
{
    private bool wasDown = false;

    public MouseStateClick(CreateRadialTypeFunc createRadialType)
        : base(createRadialType)
    {

    }

    public override void Update()
    {
        if (!Active)
        {
            return;
        }

        if (Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
        {
            wasDown = true;
            // holdingTime restarts at zero on every press.
            holdingTime = 0.0f;

            // Only a stored key of Mouse0 runs the selection logic; the moving object is recorded
            // below whatever the key.
            if (key == KeyCode.Mouse0)
            {

                if (gameObjectUnderMouse != null)
                {
                    // The object captured when the state was armed must still be under the mouse
                    // now, both resolved to their OID= ancestor, so a press that has slid off the
                    // object selects nothing.
                    if (gameObjectUnderMouse == mouseClassGameObjectUnderMouse)
                    {
                        //WA5#SEC06 This is where we create our builder menu object.
                        if (BuilderOptions.Instance.editMode != BuilderOptions.EditMode.Play &&
                                            !InventoryManager.InventoryDock.region.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale))
                        {
                            RadialMenuManager.Instance.currentScript = gameObjectUnderMouse.GetComponent<Properties>();

                            if (gameObjectUnderMouse != null)
                            {
                                // Maze pieces pass this check and can open a menu, but never get a
                                // mover, which goes only to clickable items that lack one.
                                if (gameObjectUnderMouse.GetComponent<PlaceableMazePiece>() != null || gameObjectUnderMouse.GetComponent<PlaceableMazeItem>() != null || gameObjectUnderMouse.GetComponent<PlaceableYardObject>() != null)
                                {
                                    if (gameObjectUnderMouse.GetComponent<BuilderMovableObject>() == null && gameObjectUnderMouse.GetComponent<PlaceableMazePiece>() == null && gameObjectUnderMouse.GetComponent<Properties>() != null && gameObjectUnderMouse.GetComponent<Properties>().clickable)
                                    {
                                        gameObjectUnderMouse.AddComponent<BuilderMovableObject>();
                                    }
                                    //WA5#SEC06.01 This is where we set our first click to create one Mover object.
                                    if (BuilderOptions.Instance.movementMode == BuilderOptions.MovementMode.Move)
                                    {
                                        // Each qualifying press in Move mode flips the shared
                                        // flag, so it alternates: the first press sets it true and
                                        // the second false.
                                        MouseState.mFirstClick = !MouseState.mFirstClick;
                                    }

                                    if (gameObjectUnderMouse.GetComponent<PlaceableMazePiece>() == null)
                                    {
                                        if (gameObjectUnderMouse.GetComponent<BuilderMovableObject>() != null)
                                        {
                                            gameObjectUnderMouse.GetComponent<BuilderMovableObject>().StartInteraction();
                                        }
                                    }

                                    if (RadialMenuManager.Instance.currentScript != null && RadialMenuManager.Instance.currentScript.clickable)
                                    {
                                        // A menu opens when a different object is pressed, or when
                                        // no radial layout is shown for the same one; pressing the
                                        // object whose menu is already open keeps that menu.
                                        if (RadialMenuManager.Instance.selectedObj != gameObjectUnderMouse || !RadialLayout())
                                        {
                                            if (RadialMenuManager.Instance.activeMenu != null)
                                            {
                                                RadialMenuManager.Instance.activeMenu.Close();
                                            }

                                            RadialMenuManager.Instance.selectedObj = gameObjectUnderMouse;
                                            // The menu type comes from the object's Properties,
                                            // and firstClickCreate marks that this press created
                                            // the menu.
                                            mCreateRadialType(RadialMenuManager.Instance.currentScript.RadialType);
                                            RadialMenuManager.Instance.firstClickCreate = true;
                                        }
                                    }
                                    else if (!BuilderOptions.Instance.isInterationClicked)
                                    {
                                        // Pressing an object that is not clickable closes any open
                                        // menu, unless an interaction button was clicked.
                                        if (RadialMenuManager.Instance.activeMenu != null)
                                        {
                                            RadialMenuManager.Instance.activeMenu.Close();
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (gameObjectUnderMouse == null)
                {
                    // A press with nothing under the mouse removes the orbit target from the
                    // selected maze piece.
                    if (BuilderOptions.selectedMazePiece != null && BuilderOptions.selectedMazePiece.GetComponent<OrbitCameraTarget>() != null)
                    {
                        GameObject.Destroy(BuilderOptions.selectedMazePiece.GetComponent<OrbitCameraTarget>());
                    }
                }
            }

            // The pressed object becomes the drag state's moving object, and clearing Active
            // leaves this state waiting to be re-armed.
            if (gameObjectUnderMouse != null)
            {
                movingObject = gameObjectUnderMouse;
            }
            gameObjectUnderMouse = null;
            Active = false;
        }
        else if (wasDown)
        {
            wasDown = false;
        }
    }
}
