using UnityEngine;
/// <summary>
/// The PlaceableMazePiece is used to decorate the maze. These are the only objects that are savable via the
/// maze placement gui.
/// </summary>
public class PlaceableMazePiece : MonoBehaviour 
{
    public GSFOID inventoryId;
    public ItemBase parentObject;
    /// <summary>
    /// Used by toys like bags etc
    /// </summary>
    public void ItemPickedUp()
    {
        // A new ItemDragBack is added on every call and is not initialised here.
        ItemDragBack dragItem = base.gameObject.AddComponent<ItemDragBack>();
        dragItem.item = parentObject;
    }
    public void PlaceItem()
    {
        if (inventoryId != null)
        {
            // Placing a piece saves through the maze-wide save process, not per item.
            MazeManager.Instance.StartSaveProcess(false, false);
        }
        else
        {
            Debug.LogWarning("Maze Item is null.");
        }        
    }
}
