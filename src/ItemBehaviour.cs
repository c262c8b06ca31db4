/*
 * Wraps another ItemBase and forwards its properties and calls to it, so item behaviours can be
 * stacked around one underlying item. Subclasses override only what they change and call the base
 * version to keep the chain going. Loading and scene placement travel inward: each wrapper appends
 * itself to the callers list before it delegates. The completion and error callbacks travel back
 * out through GetPreviousCaller, which picks the wrapper to notify from the callback parameters.
 */
using System.Collections.Generic;

public abstract class ItemBehaviour : ItemBase
{
    /// <summary>
    /// The wrapped item holds the real state, so wrappers stacked on one item share one name,
    /// category list and placed object.
    /// </summary>
    protected ItemBase mItem;
    
    public ItemBehaviour( ItemBase item ) { mItem = item; }
    
    public override string name
    {
        get { return mItem.name; }
        set { mItem.name = value; }
    }

    /// <summary>
    /// Subclass constructors add their category to this list, so it must already exist on the
    /// wrapped item; stacking two wrappers adds both categories to the same list.
    /// </summary>
    public override List<ItemType> categories
    {
        get { return mItem.categories; }
        set { mItem.categories = value; }
    }
    
    public override UnityEngine.GameObject placeableObject
    {
        get { return mItem.placeableObject; }
        set { mItem.placeableObject = value; }
    }
    
    public override GSFPlayerMazePiece playerMazePiece
    {
        get { return mItem.playerMazePiece; }
        set { mItem.playerMazePiece = value; }
    }
    
    public override UnityEngine.GameObject itemTemplate
    {
        get { return mItem.itemTemplate; }
        set { mItem.itemTemplate = value; }
    }

    public override GSFPlayerItem playerItem
    {
        get { return mItem.playerItem; }
        set { mItem.playerItem = value; }
    }

    public override UnityEngine.Texture2D icon
    {
        get { return mItem.icon; }
        set { mItem.icon = value; }
    }

    public override UIWidget slotWindow
    {
        get { return mItem.slotWindow; }
        set { mItem.slotWindow = value; }
    }
    
    public override string OverrideName
    {
        get { return mItem.OverrideName; }
        set { mItem.OverrideName = value; }
    }

    public override UIPicture image
    {
        get { return mItem.image; }
        set { mItem.image = value; }
    }
    
    public override bool isWorn
    {
        get { return mItem.isWorn; }
        set { mItem.isWorn = value; }
    }

    public override bool notStackableDisplay
    {
        get { return mItem.notStackableDisplay; }
        set { mItem.notStackableDisplay = value; }
    }

    public override List<UnityEngine.Transform> inactiveComponents
    {
        get { return mItem.inactiveComponents; }
        set { mItem.inactiveComponents = value; }
    }

    public override bool AreAssetsLoaded
    {
        get { return mItem.AreAssetsLoaded; }
    }

    /// <summary>
    /// Appending before delegating builds the chain in call order: for a Mountable wrapped around a
    /// Placable, callers holds Mountable and then Placable by the time the innermost item receives
    /// it.
    /// </summary>
    public override void LoadAssets( List<ItemBase> callers, params object[] parameters )
    {
        callers.Add( this );
        mItem.LoadAssets( callers, parameters );
    }

    /// <summary>
    /// Hands the callback to the wrapper that GetPreviousCaller finds from the parameters with
    /// index 0; when it finds none, the callback ends here.
    /// </summary>
    public override void OnAssetsLoaded( params object[] parameters )
    {
        ItemBase caller = null;
        if ( ( caller = GetPreviousCaller( parameters, 0 ) ) != null )
        {
            caller.OnAssetsLoaded( parameters );
        }
    }

    public override void ErrorOnAssetsLoaded( params object[] parameters )
    {
        ItemBase caller = null;
        if ( ( caller = GetPreviousCaller( parameters, 0 ) ) != null )
        {
            caller.ErrorOnAssetsLoaded( parameters );
        }
    }
    
    /// <summary>
    /// Builds the callers chain the same way as LoadAssets; existing is passed on unchanged.
    /// </summary>
    public override void AddToScene( bool existing, List<ItemBase> callers )
    {
        callers.Add( this );
        mItem.AddToScene( existing, callers );
    }

    /// <summary>
    /// Overrides in these files mostly do their own setup first and call this afterwards, so their
    /// work is done before the callback moves outward.
    /// </summary>
    public override void OnAddedToScene( params object[] parameters )
    {
        ItemBase caller = null;
        if ( ( caller = GetPreviousCaller( parameters, 0 ) ) != null )
        { 
            caller.OnAddedToScene( parameters );
        }
    }

    public override void ErrorOnAddedToScene( params object[] parameters )
    {
        ItemBase caller = null;
        if ( ( caller = GetPreviousCaller( parameters, 0 ) ) != null )
        {
            caller.ErrorOnAddedToScene( parameters );
        }
    }
    
    public override void SetInactiveComponents()
    {
        mItem.SetInactiveComponents();
    }

    public override void ResetInactiveComponents()
    {
        mItem.ResetInactiveComponents();
    }
    
    /// <summary>
    /// The input handlers below forward unchanged; overrides in these files call base first, except
    /// the Upgrade drop handler, which does not call it at all.
    /// </summary>
    public override void OnInventoryClick( UIWidget widget )
    {
        mItem.OnInventoryClick( widget );
    }

    public override void OnItemMouseUp( UIWidget widget )
    {
        mItem.OnItemMouseUp( widget );
    }
    
    public override void OnItemMouseDown( UIWidget widget )
    {
        mItem.OnItemMouseDown( widget );
    }
    
    public override void OnItemHover( UIWidget widget )
    {
        mItem.OnItemHover( widget );
    }
    
    public override void OnItemDraggingOutside( UIWidget widget )
    { 
        mItem.OnItemDraggingOutside( widget );
    }
    
    public override void OnItemDragInside( UIWidget widget )
    {
        mItem.OnItemDragInside( widget );
    }
    
    public override void OnItemDragOutside( UIWidget widget )
    {
        mItem.OnItemDragOutside( widget );
    }
    
    public override void OnItemDropInside( UIWidget widget, bool fromOutside )
    {
        mItem.OnItemDropInside( widget, fromOutside );
    }

    public override bool OnItemDropOutside( UIWidget widget )
    {
        return mItem.OnItemDropOutside( widget );
    }
    
    public override void OnItemUpgrade( Upgrade upgrade )
    {
        mItem.OnItemUpgrade( upgrade );
    }
    
    /// <summary>
    /// Recursively sets the layer on go and every descendant, but objects already on the Platform
    /// layer keep their layer while their children are still visited. For example, a Platform root
    /// with two plain children ends with the root unchanged and both children on the new layer.
    /// </summary>
    protected void ChangeLayer( UnityEngine.GameObject go, int layer )
    {
        if ( go.layer != RaycastLayer.Platform )
            go.layer = layer;
        foreach ( UnityEngine.Transform child in go.transform )
            ChangeLayer( child.gameObject, layer );
    }
}
