/*
 * Ties a zone map marker to a GameObject and takes the icon's world position from it when one is
 * given.
 */
using UnityEngine;

class ZoneMapObjectMarker : ZoneMapMarker
{
    protected GameObject mGO;

    public ZoneMapObjectMarker() { }

    public ZoneMapObjectMarker(string iconName, string iconSkin, string faceName, GameObject go, Layer layer)
    {
        // The parameterless base constructor is used, so the camera check is repeated here.
        if (!camera)
        {
            Debug.LogError("Camera is not set");
            return;
        }

        mGO = go;
        if (mGO)
        {
            m3DPos = mGO.transform.position;
        }
        CreateIcon(iconName, iconSkin, faceName, layer);
    }

    public ZoneMapObjectMarker(string iconName, string iconSkin, string faceName, string tooltip, GameObject go, Layer layer)
        : this(iconName, iconSkin, faceName, go, layer)
    {
        mZoneMarker.tooltip = tooltip;
    }    
}
