/*
 * Static slots holding the dragged object, the dropped object and an item type.
 */
using UnityEngine;

public class DragDropManager
{
    public static GameObject draggingObject;
    public static GameObject droppedObject;
    public static ItemType itemType = ItemType.Invalid;
}
