/// <summary>
/// Tags the item as Placable; after a drop outside the inventory it asks the placed object's
/// FootPrint, if there is one, to check its parenting, and returns the drop result unchanged.
/// </summary>
public class Placable : ItemBehaviour
{
    public Placable( ItemBase item ) : base ( item )
    {
        categories.Add( ItemType.Placable );
    }
    
    public override bool OnItemDropOutside( UIWidget widget )
    {
        bool result = base.OnItemDropOutside( widget );
        if ( placeableObject != null )
        {
            FootPrint footPrint = placeableObject.GetComponent<FootPrint>();
            if ( footPrint != null )
            {
                footPrint.CheckForParenting();
            }
        }
        return result;
    }
}
