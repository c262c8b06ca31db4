/*
 * Base for icons on the zone map that stand for points in the world. A marker needs the static
 * camera set first. It then finds or adds a picture widget named after its icon under the zone map
 * root, and UpdateLocation projects the stored world position onto that widget's rect. A press on
 * the widget broadcasts the click position as ClickOnZoneMapMarker, and hovering swaps the cursor
 * faces. Subclasses change how the icon is built, how it is placed, and what a click does.
 */
using UnityEngine;

class ZoneMapMarker
{
    /// <summary>
    /// Values are used as the widget's draw layer, and the layer property casts them back.
    /// </summary>
    public enum Layer
    {
        Common = 5,
        NPC = 6,
        AreaName = 7,
        Avatar = 8,
        Destination = 9
    }

    /// <summary>
    /// Shared by all markers and needed before any is built; without it the constructor logs an
    /// error and makes no widget.
    /// </summary>
    public static Camera camera;
    protected UISubPicture mZoneMarker;
    protected Vector3 m3DPos = Vector3.zero;
    private string mIconName;
	
    public ZoneMapMarker() { }

    public ZoneMapMarker(string iconName, string iconSkin, string faceName, Vector3 pos, Layer layer)
    {
        mIconName = iconName;
        m3DPos = pos;
        if (!camera)
        {
            Debug.LogError("Camera is not set");
            return;
        }

        // This is a virtual call from the constructor, so overrides run before the bodies of
        // derived constructors. Overrides must not rely on fields that those bodies set.
        CreateIcon(iconName, iconSkin, faceName, layer);
    }

    public ZoneMapMarker(string iconName, string iconSkin, string faceName, string tooltip, Vector3 pos, Layer layer)
        : this(iconName, iconSkin, faceName, pos, layer)
    {
        mZoneMarker.tooltip = tooltip;
    }


    public bool visible
    {
        get
        {
            return mZoneMarker == null ? false : mZoneMarker.visible;
        }
        set
        {
            // Changes are ignored while no widget exists or the UI manager is gone.
            if (mZoneMarker != null && UIManager.Instance != null)
            {
                mZoneMarker.visible = value;
            }
        }
    }

    public Layer layer
    {
        get
        {
            return (Layer)(mZoneMarker.layer);
        }
    }

    public string iconName
    {
        get
        {
            return mIconName;
        }
    }

    public UIWidget icon
    {
        get
        {
            return mZoneMarker;
        }
    }

    protected virtual void CreateIcon(string iconName, string iconSkin, string faceName, Layer layer)
    {
        CreateIconInternal("Zone Marker " + iconName, iconSkin, faceName, layer);
        mZoneMarker.visible = true;
        UpdateLocation();
    }

    protected void CreateIconInternal(string iconName, string iconSkin, string faceName, Layer layer)
    {
        if (ZoneMapUIManager.Instance.root == null)
        {
            Debug.LogError("ZoneMapMarker.CreateIconInternal ERROR!!! ZoneMap root is not created");
            return;
        }

        // An existing widget with the same name is reused as it is. Markers that share an icon
        // name therefore share one widget and keep its first skin, face, layer and handlers.
        mZoneMarker = ZoneMapUIManager.Instance.root.FindWidget(iconName) as UISubPicture;
        if (mZoneMarker == null)
        {
            mZoneMarker = ZoneMapUIManager.Instance.root.AddWidget<UISubPicture>(iconName);
            mZoneMarker.skin = UIManager.Instance.GetSkin(iconSkin);
            mZoneMarker.SetFace(faceName);
            mZoneMarker.eventHandling = (uint)UIWidget.EventHandling.All;
            mZoneMarker.layer = (int)layer;
            mZoneMarker.AddScript<USEventListener>().onMouseButton = OnMouseButton;
            mZoneMarker.AddScript<USEventListener>().onHover = OnHover;
        }
    }

    public virtual void UpdateLocation()
    {
        // Height is fixed at 1 and z is mirrored about the camera's z before projecting; e.g.
        // camera z 10 and marker z 4 give 16. The padding shift then moves x left by padding.x and
        // y up by padding.w.
        float zFix = camera.transform.position.z - m3DPos.z;
        Vector2 pos3DOnScreen = camera.WorldToScreenPoint(new Vector3(m3DPos.x, 1.0f, camera.transform.position.z + zFix));
        pos3DOnScreen -= new Vector2(UIManager.Instance.padding.x, -UIManager.Instance.padding.w);

        // Centres a face-sized rect on the projected point.
        mZoneMarker.relativeRect = new Rect(pos3DOnScreen.x - mZoneMarker.face.size.x / 2,
                                            pos3DOnScreen.y - mZoneMarker.face.size.y / 2,
                                            mZoneMarker.face.size.x,
                                            mZoneMarker.face.size.y);

        mZoneMarker.SetDirty();
    }

    private void OnMouseButton(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
    {
        if (isDown)
        {
            ClickOnMarker(pos);
        }
    }

    /// <summary>
    /// ZoneMapDestinationMarker listens for this notification to place the destination at pos while
    /// it is dragging.
    /// </summary>
    protected virtual void ClickOnMarker(Vector2 pos)
    {
        NotificationService<Vector2>.Notify("ClickOnZoneMapMarker", pos);
    }

    public void OnHover(UIWidget widget, bool isOverWidget)
    {
        // Cursor faces change only when the cursor carries a USAWCursor script.
        USAWCursor script = UIManager.Instance.cursor.GetScript<USAWCursor>();
        if (script != null)
        {
            if (isOverWidget)
            {
                script.SetFaces(CursorManager.defaultOverFace, CursorManager.defaultClickFace);
            }
            else
            {
                script.ResetFaces();
            }
        }
    }
}
