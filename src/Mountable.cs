/// <summary>
/// Adds a chosen mount category to an item and prepares its placed object for the builder when the
/// object enters the scene. The drag and drop handlers send a ShowDefaultMounts notification keyed
/// on the inventory's active mountable: true while the item is dragged out, false on a drop or a
/// drag back in.
/// </summary>
public class Mountable : ItemBehaviour
{
    /// <summary>
    /// Set at construction; it also decides which builder flag a new placement gets.
    /// </summary>
    private ItemType mType;
    
    public Mountable( ItemBase item, ItemType type ) : base ( item )
    {
        mType = type;
        categories.Add( mType );
    }

    public override void OnAddedToScene( params object[] parameters )
    {
        // With no object yet, the callback first goes up the chain and the object is checked
        // again; if it is still missing, the method logs a warning and skips all later setup.
        bool existing = GetExistingFlag( parameters );
        if ( placeableObject == null )
        {
            base.OnAddedToScene( parameters );
           if ( placeableObject == null )
            {
                UnityEngine.Debug.LogWarning( "placeableObject is null for " + mItem.playerItem.item.name );
                return;
            }
        }

        // Any collision detector is removed from restored and new objects alike.
        CollisionDetectionItem collisionDetector = placeableObject.GetComponent<CollisionDetectionItem>();
        if ( collisionDetector != null )
        {
            UnityEngine.Object.Destroy( collisionDetector );
        }

        if ( !existing )
        {
            // New placements need a BuilderMovableObject on the object. Door and Window count as
            // wall decorations, RoofDecoration counts as a roof decoration, and other types set
            // neither flag.
            BuilderMovableObject bmo = placeableObject.GetComponent<BuilderMovableObject>();
            bmo.itemTypes = categories;
            
            if ( mType == ItemType.Door || mType == ItemType.Window )
            {
                bmo.IsWallDecoration = true;
            }
            if ( mType == ItemType.RoofDecoration )
            {
                bmo.IsRoofDecoration = true;
            }
        }
        base.OnAddedToScene( parameters );
    }

    public override bool OnItemDropOutside( UIWidget widget )
    {
        // The wrapped item always handles the drop first. An open world shop then forces false, an
        // open trading window keeps the wrapped result, and otherwise the drop counts as accepted.
        bool result = base.OnItemDropOutside( widget );
        if ( USWorldShopManager.Instance.worldShopOpen )
            return false;

        if ( TradingManager.Instance.uiOpen )
            return result;

        if ( InventoryManager.Instance.activeMountable != null )
        {
            // The key joins the prefix with the active mountable's string form, so listeners must
            // build the same key.
            NotificationService<bool>.Notify( "ShowDefaultMounts" + InventoryManager.Instance.activeMountable, false );
        }

        return true;
    }
    
    public override void OnItemDropInside( UIWidget widget, bool fromOutside )
    {
        base.OnItemDropInside( widget, fromOutside );
        if ( InventoryManager.Instance.activeMountable != null )
        {
            NotificationService<bool>.Notify( "ShowDefaultMounts" + InventoryManager.Instance.activeMountable, false );
        }
    }
    
    public override void OnItemDragOutside( UIWidget widget )
    {
        base.OnItemDragOutside( widget );
        if ( InventoryManager.Instance.activeMountable != null )
        {
            // Only this handler sends true; the drop and drag-in handlers send false.
            NotificationService<bool>.Notify( "ShowDefaultMounts" + InventoryManager.Instance.activeMountable, true );
        }
    }
    
    public override void OnItemDragInside( UIWidget widget )
    {
        base.OnItemDragInside( widget );
        if ( USWorldShopManager.Instance.worldShopOpen == true )
            return;
        if ( InventoryManager.Instance.activeMountable != null )
        {
            NotificationService<bool>.Notify( "ShowDefaultMounts" + InventoryManager.Instance.activeMountable, false );
        }
    }
}
