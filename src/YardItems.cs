/*
 * Creates and moves the scene object for yard and maze items, and decides whether a drag or drop
 * from the inventory places, mounts or rejects it. Entering the scene instantiates the template
 * under a shared parent. It then either restores the saved transform or starts an interactive
 * placement in front of the view. Dragging out of the inventory in editing mode, on the local
 * player's own yard, starts that placement through AddToScene. Dragging back in destroys the
 * object, and dropping outside finishes, mounts or rejects it. Each step works on the same
 * placeableObject through the wrapper and reads the global BuilderOptions state.
 */
using System.Collections.Generic;

public class YardItems : ItemBehaviour
{
    /// <summary>
    /// The placement checks below test the shared category list for Yard, MazeItem, Housepaper,
    /// Fish, Wallpaper, Flooring and Placable.
    /// </summary>
    public YardItems( ItemBase item, ItemType itemType ) : base ( item )
    {
        categories.Add( itemType );
    }

    public override void OnAddedToScene( params object[] parameters )
    {
        bool existing = GetExistingFlag( parameters );
        // An item without the category for the current area gets no object. The maze check runs
        // before the yard check, and either one only logs and passes the callback on.
        if ( !categories.Contains( ItemType.MazeItem ) && BuilderOptions.Instance.isInMaze )
        {
            UnityEngine.Debug.Log( "no mazeitem category but in maze =" + playerItem.item.name );
            base.OnAddedToScene( parameters );
            return;
        }
        if ( !categories.Contains( ItemType.Yard ) && BuilderOptions.Instance.isInYard )
        {
            UnityEngine.Debug.Log( "no yard item category but in yard =" + playerItem.item.name );
            base.OnAddedToScene( parameters );
            return;
        }
        
        // Without a template there is nothing to instantiate, so the callback is passed on with no
        // object.
        if ( itemTemplate == null )
        {
            UnityEngine.Debug.LogWarning( "NO ASSET FOR ITEM:" + mItem.playerItem.item.name );
            base.OnAddedToScene( parameters );
            return;
        }
        placeableObject = UnityEngine.GameObject.Instantiate( itemTemplate );
        // Layers switch to Spawned across the whole hierarchy, except parts already on the
        // Platform layer.
        ChangeLayer( placeableObject, RaycastLayer.Spawned );

        // GameObject.Find returns only active objects, so an inactive parent with this name leads
        // to a second one being created.
        UnityEngine.GameObject yardParent = UnityEngine.GameObject.Find( "_Yard_Parent" );
        if ( yardParent == null )
        {
            yardParent = new UnityEngine.GameObject( "_Yard_Parent" );
        }
        placeableObject.transform.parent = yardParent.transform;
        
        placeableObject.name = playerItem.oid.ToString();
        // A kinematic Rigidbody is ensured whether or not the template had one, so physics forces
        // do not move the object.
        if ( placeableObject.GetComponent<UnityEngine.Rigidbody>() == null )
        {
            placeableObject.AddComponent<UnityEngine.Rigidbody>();
        }
        placeableObject.GetComponent<UnityEngine.Rigidbody>().isKinematic = true;
        // Housepaper items get no collision detector. Others get one, given this item's category
        // list, unless the template already has one.
        if ( !categories.Contains( ItemType.Housepaper ) && placeableObject.GetComponent<CollisionDetectionItem>() == null )
        {
			
            CollisionDetectionItem collisionDetector = placeableObject.AddComponent<CollisionDetectionItem>();
            collisionDetector.itemTypes = categories;
        }
        
        // Restoring puts the object back at its saved transform and registers it again as a yard
        // item with a radial menu; no mover component is added.
        if ( existing )//RESTORING
        {
            ResetTransform();
            BuilderOptions.Instance.yardItems.Add( playerItem.oid );
            MazeManager.Instance.AddMazeItemRadialMenu( playerItem.oid );
        }
        else
        {
            if ( placeableObject != null )
            {
                UnityEngine.Vector3 cameraRotation = UnityEngine.Vector3.zero;
                if ( BuilderOptions.Instance.editMode == BuilderOptions.EditMode.Play )
                {
                    cameraRotation = UnityEngine.Quaternion.LookRotation( BuilderYardEditMode.direction.normalized ).eulerAngles;
                }
                else
                {
                    cameraRotation = CameraManager.Instance.activeCamera.transform.rotation.eulerAngles;
                }
                // Snaps yaw plus 180 to the nearest multiple of 90 so the object faces back toward
                // the view. Yaw 30 gives 210 / 90 = 2.33, which rounds to 2, so 180. Yaw 100 gives
                // 3.11, which rounds to 3, so 270. Mathf.Round sends exact halves to the even
                // number, so yaw 45 gives 2.5, which rounds to 2, so 180.
                float targetRotation = ( UnityEngine.Mathf.Round( ( cameraRotation.y + 180 ) / 90 ) * 90 );
                UnityEngine.Vector3 angles = placeableObject.transform.rotation.eulerAngles;
                placeableObject.transform.rotation = UnityEngine.Quaternion.Euler( new UnityEngine.Vector3( angles.x, targetRotation, angles.z ) );
                // The object starts at the world origin unless a player area exists, in which case
                // it starts at the centre of that area's collider bounds.
                placeableObject.transform.position = new UnityEngine.Vector3( 0, 0, 0 );
                if ( BuilderState.GetPlayerArea() != null )
                {
                    placeableObject.transform.position = BuilderState.GetPlayerArea().GetComponent<UnityEngine.Collider>().bounds.center;
                }
            }
			
            BuilderMovableObject bmo = null;
            // Normal mode uses the free mover and turns the move tool on through the event; any
            // other mode uses the snapping mover.
            if ( BuilderOptions.Instance.mode == BuilderOptions.InteractionMode.Normal )
            {
                bmo = placeableObject.AddComponent<BuilderMovableObject>();
                EventReceiver.TriggerEvent( "MoveObjectMode: Click", BuilderOptions.MovementMode.Move );
            }
            else
            {
                bmo = placeableObject.AddComponent<BuilderMovableObjectSnap>();
            }

            bmo.fromDock = true;
            bmo.itemTypes = categories;
            bmo.item = this;
            bmo.StartInteraction();
        }
        base.OnAddedToScene( parameters );
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame and the field is not cleared, so placeableObject
    /// still refers to the object; Unity's null check reports it as null only once destruction has
    /// run.
    /// </summary>
    private void RemoveFromScene()
    {
        UnityEngine.Object.Destroy( placeableObject );
    }
    
    public override void OnItemDragOutside( UIWidget widget )
    {
        base.OnItemDragOutside( widget );
        // Placement from a drag needs editing mode, a closed world shop and the local player's own
        // yard.
        if ( BuilderOptions.Instance.editingIsActive == false )
            return;

        if ( USWorldShopManager.Instance.worldShopOpen )
            return;
 
        if ( ZoneManager.Instance.yardPlayerId != ClientManager.Instance.player.oid )
            return;

        // Allow fish to be moved into fish tanks and also into the world when in zoomed mode
        if ( categories.Contains( ItemType.Fish ) )
        {
            if ( !Aquarium.zoomed || InventoryManager.Instance.activeMountable == null )
                return;
        }
        else
        {
            // don't allow any item that is not fish to be allowed to be placed into the world
            // if fish tank editing mode is active
            if ( HUDManager.Instance.IsMenuVisible( HUDManager.MenuState.AquariumEdit ) )
                return;
        }

        // The item must match its area, MazeItem in the maze or Yard in the yard; Intro mode
        // accepts any item.
        if ( ( ( BuilderOptions.Instance.isInMaze && categories.Contains( ItemType.MazeItem ) ) ||
             ( BuilderOptions.Instance.isInYard && categories.Contains( ItemType.Yard ) ) ||
             ( BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro ) ) )
        {
            if ( USWorldShopManager.Instance.worldShopOpen == false )
            {
                if ( BuilderState.GetPlayerArea() == null )
                {
                    return;
                }
                // The inventory's item for this oid, not necessarily this wrapper, goes through
                // AddToScene with a fresh callers list. The whole wrapper stack therefore runs,
                // and OnAddedToScene creates the object as a new placement.
                ItemBase item = InventoryManager.Instance.GetItemById( playerItem.oid );
                item.AddToScene( false, new List<ItemBase>() );
                if ( widget != null)
                {
                    widget.FindWidget("Item Highlight").alpha = 0.0f;
                }
                // Intro mode switches to EditIntro and returns before the movement mode is set, as
                // fish do below.
                if ( BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro )
                {
                    BuilderOptions.Instance.SeamlessEditModeChange( BuilderOptions.EditMode.EditIntro );
                    return;
                }
                else if ( BuilderOptions.Instance.editMode != BuilderOptions.EditMode.EditRoom )
                {
                    if ( categories.Contains( ItemType.Fish ) )
                    {
                        return;
                    }
                    UIWidget menu = UIManager.Instance.root.FindWidget( "root uiwidget HomeEdit_Layout" );
                    UIWidget cameraNav = null;
                    if ( menu != null )
                    {
                        // Outside room editing, the UI is put into the decorate state: the button
                        // is pressed, and the camera navigation fades in when it is hidden or
                        // fading out.
                        if ( USHUDInterface.Instance.DecorateButton != null )
                            USHUDInterface.Instance.DecorateButton.SetState( UIButton.State.Pressed, true );
                        cameraNav = menu.FindWidget( "Camera Nav" );
                        if ( cameraNav != null )
                        {
                            if ( cameraNav.GetScript<USFadeOut>() != null || !cameraNav.visible )
                                cameraNav.AddScript<USFadeIn>();
                        }
                    }

                    BuilderOptions.Instance.SeamlessEditModeChange( BuilderOptions.EditMode.EditRoom );
                }
            }
        }
        // Reached on every path that did not return early, including when the item did not qualify
        // for placement.
        BuilderOptions.Instance.movementMode = BuilderOptions.MovementMode.Move;
    }
    
    public override void OnItemDragInside( UIWidget widget )
    {
        base.OnItemDragInside( widget );
        if ( BuilderOptions.Instance.editingIsActive == false )
            return;

        if ( USWorldShopManager.Instance.worldShopOpen )
            return;

        if ( ZoneManager.Instance.yardPlayerId != ClientManager.Instance.player.oid )
            return;

        // Dragging back into the inventory cancels the placement: the mover is destroyed and the
        // global active mover is cleared before the object itself is destroyed.
        if ( placeableObject != null )
        {
            BuilderMovableObject old = placeableObject.GetComponent<BuilderMovableObject>();
            UnityEngine.Object.Destroy( old );
            BuilderMovableObject.Active = null;
            RemoveFromScene();
            USAWCursor cursorScript = UIManager.Instance.cursor.GetScript<USAWCursor>();
            if ( cursorScript != null )
            {
                cursorScript.SetFaces( CursorManager.grabOverFace, CursorManager.grabClickFace );
            }
        }
        if ( widget != null )
        {
            UIWidget itemHighlight = widget.FindWidget( "Item Highlight" );
            if ( itemHighlight != null )
            {
                // Half alpha while the item is back over the inventory; dragging out sets the
                // highlight to 0.
                itemHighlight.alpha = 0.5f;
            }
        }
        BuilderOptions.Instance.movementMode = BuilderOptions.MovementMode.Move;
    }
    
    public override bool OnItemDropOutside( UIWidget widget )
    {
        bool objectPlaced = false;
        bool result = base.OnItemDropOutside( widget );
        // Outside editing, or in another player's yard, the drop is refused unless the trading
        // window is open, in which case the wrapped item's result stands; the world shop check
        // below follows the same rule.
        if ( BuilderOptions.Instance.editingIsActive == false || ZoneManager.Instance.yardPlayerId != ClientManager.Instance.player.oid )
        {
            return TradingManager.Instance.uiOpen ? result : false;
        }

        if ( USWorldShopManager.Instance.worldShopOpen == true )
        {
            return TradingManager.Instance.uiOpen ? result : false;
        }

        if ( TradingManager.Instance.uiOpen == true )
        {
            return result;
        }
        
        // Uses the same area rule as dragging out: the matching category for the current area, or
        // Intro mode.
        if ( ( ( BuilderOptions.Instance.isInYard && categories.Contains( ItemType.Yard ) ) ||
                          ( BuilderOptions.Instance.isInMaze && categories.Contains( ItemType.MazeItem ) ) ) ||
                          BuilderOptions.Instance.homeSceneMode == BuilderOptions.HomeSceneMode.Intro )
        {
            if ( placeableObject != null )
            {
                // place
                placeableObject.GetComponent<UnityEngine.Rigidbody>().isKinematic = true;
                placeableObject.GetComponent<UnityEngine.Rigidbody>().useGravity = false;

                // Interaction stops before mounting. Without a mover, mounted stays true and the
                // floor fallback is skipped.
                BuilderMovableObject bmo = placeableObject.GetComponent<BuilderMovableObject>();
                if ( bmo != null )
                {
                    bmo.StopInteraction();
                }
                
                // The maze manager must return a PlaceableMazeItem here; its parent is the
                // inventory's item for this oid.
                PlaceableMazeItem pmi = MazeManager.Instance.AddMazeItemRadialMenu( playerItem.oid );
                pmi.parentObject = InventoryManager.Instance.GetItemById( playerItem.oid );
				bool mounted = true;

                if ((bmo != null))
                {
					// CallMountPoint reports whether a mount point took the object. On success,
					// this method neither adds the oid to yard items nor removes it from the
					// inventory.
					mounted = bmo.CallMountPoint();
                }

                if ( !mounted )
                {
                    // can't mount on wall, drop on the floor
                    FootPrint footPrint = placeableObject.GetComponent<FootPrint>();
                    // With a FootPrint, its placeable flag decides: placeable items become yard
                    // items and leave the inventory, and otherwise only canBePlaced is cleared on
                    // the mover.
                    if ( footPrint != null )
                    {
                        if ( footPrint.isPlaceable )
                        {
                            BuilderOptions.Instance.yardItems.Add( playerItem.oid );
                            InventoryManager.Instance.RemoveItem( this );
                        }
                        else
                        {
                            BuilderMovableObject builderMovable = placeableObject.GetComponent<BuilderMovableObject>();
                            if ( builderMovable != null )
                            {
                                builderMovable.canBePlaced = false;
                            }
                        }
                    }
                    else if ( !categories.Contains( ItemType.Wallpaper ) && !categories.Contains( ItemType.Flooring ) )
                    {
                        BuilderOptions.Instance.yardItems.Add( playerItem.oid );
                        InventoryManager.Instance.RemoveItem( this );
                    }
                    else
                    {
                        UnityEngine.Object.DestroyImmediate( placeableObject );
                    }
                }

                if ( bmo != null )
                {
                    UnityEngine.Object.Destroy( bmo );
                }
                // Set whenever an object existed in a valid area, even if mounting failed and the
                // object was destroyed.
                objectPlaced = true;
            }
        }
        else
        {
            // In the maze, Placable items pass even without MazeItem; a rejected item gets a
            // warning, a failure sound and its object destroyed.
            if ( BuilderOptions.Instance.isInMaze && !categories.Contains( ItemType.MazeItem ) && !categories.Contains( ItemType.Placable ) )
            {
                // show message
                MessageDialogManager.Instance.Create( MessageDialogManager.MessageType.TimedWarning, "Invalid drop", "You cannot drop that yard item in your home!" );
                SoundManager.Instance.PlayMapped( "PlaceFurnitureUnsuccessfully:onMouseClick", SoundManager.VolumeSource.Sounds );
                RemoveFromScene();
                UnityEngine.Debug.LogWarning("Test:" + categories.ToString());
                UnityEngine.Debug.LogWarning( "CAnnot drop item in your house." );
            }
            else if ( BuilderOptions.Instance.isInYard && !categories.Contains( ItemType.Yard ) )
            {
                // show message
                MessageDialogManager.Instance.Create( MessageDialogManager.MessageType.TimedWarning, "Invalid drop", "You cannot drop that home item in your yard!" );
                SoundManager.Instance.PlayMapped( "PlaceFurnitureUnsuccessfully:onMouseClick", SoundManager.VolumeSource.Sounds );
                RemoveFromScene();
            }
        }
        return TradingManager.Instance.uiOpen ? result : objectPlaced;
    }

    public override void OnItemDropInside( UIWidget widget, bool fromOutside )
    {
        base.OnItemDropInside( widget, fromOutside );

        if ( fromOutside )
        {
            // An item dropped back into the inventory from the scene is picked up from the maze by
            // its oid.
            MazeManager.Instance.PickupItem( playerItem.oid, true );
            
        }
    }

    /// <summary>
    /// Any missing piece, whether the object, the player item or the saved position, leaves the
    /// object where it is.
    /// </summary>
    public void ResetTransform()
    {
        if ( placeableObject == null )
            return;
        if ( playerItem == null )
            return;
        if ( playerItem.inventoryPosition == null )
            return;

        // Saved coordinates are stored in thousandths of a unit, so (1500, 0, -250) becomes (1.5,
        // 0, -0.25).
        UnityEngine.Vector3 pos = new UnityEngine.Vector3( playerItem.inventoryPosition.objectPosition.x / 1000.0f,
                                        playerItem.inventoryPosition.objectPosition.y / 1000.0f,
                                        playerItem.inventoryPosition.objectPosition.z / 1000.0f );
            
        placeableObject.transform.position = pos;
        placeableObject.transform.rotation = AffinityConversion.QuaternionFromString( playerItem.inventoryPosition.rotation );
    }
}
