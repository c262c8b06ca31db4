/// <summary>
/// Tags the item as an upgrade and replaces the drop handling without calling the wrapped item. A
/// drop onto a placed maze item whose inventory id resolves applies this upgrade to that item and
/// returns true; any other target shows a warning and returns false.
/// </summary>
public class Upgrade : ItemBehaviour
{
    public Upgrade( ItemBase item ) : base ( item )
    {
        categories.Add( ItemType.Upgrade );
    }

    public override bool OnItemDropOutside( UIWidget widget )
    {
        UnityEngine.GameObject underMouse = Mouse.Instance.gameObjectUnderMouse;
        PlaceableMazeItem itemUnderMouse = underMouse.GetComponent<PlaceableMazeItem>();
        if ( itemUnderMouse != null && InventoryManager.Instance.GetItemById( itemUnderMouse.inventoryId ) != null )
            InventoryManager.Instance.GetItemById( itemUnderMouse.inventoryId ).OnItemUpgrade( this );
        else
        {
            MessageDialogManager.Instance.Create( MessageDialogManager.MessageType.TimedWarning, "Invalid drop", "LOC_Can't drop an upgrade on a non-house" );
            return false;
        }
        return true;
    }
}
