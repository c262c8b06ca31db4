/*
 * Opens the zone map when this script's widget is clicked.
 */
using UnityEngine;

public class USDisplayZoneMap : UIScript
{
    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        ZoneMap.Instance.CreateCamera();
    }
}
