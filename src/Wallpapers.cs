/*
 * Places wallpapers and similar coverings whose category is chosen at construction. A restored
 * item is matched to a mount point, first by USDecoration position and then by a PaperMaterial
 * collider nearby. A match attaches the saved paper and hides the object; with no match the item
 * returns to the inventory and its object is destroyed and cleared. A new placement hands the
 * object to its BuilderMovableObject for interaction. The static helpers reset PaperMaterial mount
 * points to their default look.
 */
using System.Collections.Generic;

public class Wallpapers : ItemBehaviour
{
    private ItemType mType;
    
    public Wallpapers( ItemBase item, ItemType type ) : base ( item )
    {
        mType = type;
        categories.Add( mType );
    }

    public override void OnAddedToScene( params object[] parameters )
    {
        bool existing = GetExistingFlag( parameters );
        if ( existing )
        {
            bool hasSlot = false;
            if ( placeableObject != null )
            {
                foreach ( USDecoration ud in USDecoration.mountPointScripts )
                {
                    if ( ud != null )
                    {
                        // A decoration mount point matches only within 0.1 units and only if its
                        // category is among this item's categories; the break ends this loop
                        // alone.
                        if ( ( ud.transform.position - placeableObject.transform.position ).magnitude < 0.1f && categories.Contains( ud.category ) )
                        {
                            ud.AttachSavedPaper( placeableObject );
                            placeableObject.SetActiveRecursively( false );
                            hasSlot = true;
                            break;
                        }
                    }
                }
                // This pass runs whether or not the decoration pass found a match.
                if ( PaperMaterial.mountPointScripts != null )
                {
                    foreach ( PaperMaterial p in PaperMaterial.mountPointScripts )
                    {
                        // A PaperMaterial counts as close when its own collider is among those
                        // within 0.5 units; the sphere query is repeated for each mount point.
                        UnityEngine.Collider[] closeObjects = UnityEngine.Physics.OverlapSphere( placeableObject.transform.position, 0.5f );
                        bool p2 = false;
                        if(p != null && new List<UnityEngine.Collider>(closeObjects).Contains(p.gameObject.GetComponent<UnityEngine.Collider>()))
                            p2 = true;
                        if ( p != null && p2 )
                        {
                            if ( categories.Contains( p.category ) )
                            {
                                p.AttachSavedPaper( placeableObject );
                                placeableObject.SetActiveRecursively( false );
                                hasSlot = true;
                                break;
                            }
                        }
                    }
                }
            }
            if ( hasSlot == false )
            {
                InventoryManager.Instance.AddToInventoryList( this );
                MazeManager.Instance.RemoveMazeItem( playerItem.oid );
                BuilderOptions.Instance.yardItems.Remove( playerItem.oid );
                if ( placeableObject != null )
                {
                    UnityEngine.Object.Destroy( placeableObject );
                    // Clearing the field through the wrapper makes later checks see no object at
                    // once, since Unity destroys the object only at the end of the frame.
                    placeableObject = null;
                }
            }
        }
        else
        {
            if ( placeableObject != null )
            {
                BuilderMovableObject bmo = placeableObject.GetComponent<BuilderMovableObject>();
                bmo.itemTypes = categories;
                bmo.item = this;
                // Needs a BuilderMovableObject on the object; this wrapper becomes its item before
                // interaction starts.
                bmo.StartInteraction();
            }
        }
        base.OnAddedToScene( parameters );
    }
    
    /// <summary>
    /// Wallpaper and Flooring mount points both go back to the default renderer and have their
    /// restore state reset.
    /// </summary>
    public static void ApplyDefaultWallpapers()
    {
        if ( PaperMaterial.mountPointScripts != null )
        {
            foreach ( PaperMaterial p in PaperMaterial.mountPointScripts )
            {
                if ( p != null )
                {
                    if ( p.category == ItemType.Wallpaper || p.category == ItemType.Flooring )
                    {
                        p.ApplyDefaultWallPaperMeshRenderer();
                        p.ResetRestore();
                    }
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError( "   Sam --->  mountPointScripts is null" );
        }
    }
    
    /// <summary>
    /// Unlike ApplyDefaultWallpapers, this touches only Flooring and does not reset restore state.
    /// </summary>
    public static void ApplyDefaultFlooring()
    {
        if ( PaperMaterial.mountPointScripts != null )
        {
            foreach ( PaperMaterial p in PaperMaterial.mountPointScripts )
            {
                if ( p != null )
                {
                    if ( p.category == ItemType.Flooring )
                    {
                        p.ApplyDefaultWallPaperMeshRenderer();
                    }
                }
            }
        }
        else
        {
            UnityEngine.Debug.LogError( "   Sam --->  mountPointScripts is null" );
        }
    }
}
