/*
 * Adds no members; PlaceableMazeItem.PlaceItem separately places child instances that sit away
 * from its root.
 */
using UnityEngine;
public class PlaceableYardObject : PlaceableMazeItem
{
}
