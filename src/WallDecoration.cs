/*
 * Marks an item as a wall decoration and, while it is dragged in editing mode, turns it toward the
 * camera. A restored decoration is checked against nearby wall slots. If no WallDecoration slot
 * lies within half a unit, the item goes back to the inventory and its object is destroyed.
 */
using System.Collections.Generic;

public class WallDecoration : ItemBehaviour
{
    public WallDecoration( ItemBase item ) : base ( item )
    {
        categories.Add( ItemType.WallDecoration );
    }
    
    public override void OnItemDragOutside( UIWidget widget )
    {
        base.OnItemDragOutside( widget );
        if ( USWorldShopManager.Instance.worldShopOpen == true )
            return;
      
        if ( BuilderOptions.Instance.editingIsActive == false )
            return;
            
        if ( placeableObject != null )
        {
            UnityEngine.Vector3 cameraLookDir = CameraManager.Instance.activeCamera.transform.forward;
            // A positive dot product means the object faces the way the camera looks, away from
            // the viewer. For example, with camera forward (0,0,1) and object forward (0,0,1) the
            // dot is 1, so the object turns 180 degrees. When they are perpendicular the dot is 0
            // and the object is left alone.
            if ( UnityEngine.Vector3.Dot( placeableObject.transform.forward, cameraLookDir ) > 0 )
            {
                placeableObject.transform.Rotate( UnityEngine.Vector3.up * 180, UnityEngine.Space.Self );
            }
        }
    }

    public override void OnAddedToScene( params object[] parameters )
    {
        bool existing = GetExistingFlag( parameters );
        if ( !existing )
        {
            if ( placeableObject != null )
            {
                // New placements need a BuilderMovableObject on the object.
                BuilderMovableObject bmo = placeableObject.GetComponent<BuilderMovableObject>();
                bmo.itemTypes = categories;
                bmo.IsWallDecoration = true;
            }
        }
        else
        {
            bool hasSlot = false;

            if ( placeableObject != null )
            {
                // A slot is any collider within 0.5 units whose object carries a USDecoration of
                // category WallDecoration; the first one found is enough.
                UnityEngine.Collider[] closeObjects = UnityEngine.Physics.OverlapSphere( placeableObject.transform.position, 0.5f );
                foreach ( UnityEngine.Collider col in closeObjects )
                {
                    if ( ( col.gameObject.GetComponent<USDecoration>() != null ) && ( col.gameObject.GetComponent<USDecoration>().category == ItemType.WallDecoration ) )
                    {
                        hasSlot = true;
                        break;
                    }
                }
            }
            if ( hasSlot == false )
            {
                InventoryManager.Instance.AddToInventoryList( this );
                MazeManager.Instance.RemoveMazeItem( playerItem.oid );
                BuilderOptions.Instance.yardItems.Remove( playerItem.oid );
                UnityEngine.Object.Destroy( placeableObject );
            }
        }
        base.OnAssetsLoaded( new object[]{} );
    }
}
