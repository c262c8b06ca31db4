/*
 * Shows a named area on the zone map as a text caption inside a frame panel sized to the name and
 * placed over a fixed world point.
 */
using UnityEngine;

class ZoneMapLandMarker : ZoneMapMarker
{
    private UITextArea mCaption;
	
	public ZoneMapLandMarker(string iconName, string iconUrl, Vector3 center)
	: base(iconName, iconUrl, "Panel BarFrame", center, Layer.AreaName)
    {
        UpdateLocation();
    }
	
    /// <summary>
    /// Called from the base constructor, so mCaption is set before this class's constructor body
    /// runs. The panel width is the caption's rendered width plus the face border on both sides;
    /// e.g. text 80 and border 6 give 92.
    /// </summary>
    protected override void CreateIcon(string iconName, string iconSkin, string faceName, Layer layer)
    {
        CreateIconInternal("Zone Marker " + iconName, iconSkin, faceName, layer);
        mZoneMarker.visible = true;

        UIFont font = UIManager.Instance.GetFont("FONT 12 Privaza AW Titling");
        float captionWidth = font.GetSize(iconName) + mZoneMarker.face.border * 2;

        mZoneMarker.relativeRect = new Rect(0, 0, captionWidth, mZoneMarker.face.size.y);

        mCaption = mZoneMarker.AddWidget<UITextArea>("Caption " + iconName);
        mCaption.font = font;
        mCaption.text = iconName;
        mCaption.textColor = Color.black;
        mCaption.layer = mZoneMarker.layer + 1;
        mCaption.alignment = TextAnchor.MiddleCenter;
        mCaption.AddScript<USEventListener>().onMouseButton = ClickOnText;
        mCaption.AddScript<USEventListener>().onHover = OnHover;

        UpdateLocation();
    }

    private void ClickOnText(UIWidget widget, KeyCode key, Vector2 pos, bool isDown)
    {
        if (isDown)
        {
            ClickOnMarker(pos);
        }
    }

    public override void UpdateLocation()
    {
        // Null when the base constructor skipped CreateIcon because no camera was set.
        if (mCaption == null)
        {
            return;
        }

        float zFix = camera.transform.position.z - m3DPos.z;
        Vector2 pos3DOnScreen = camera.WorldToScreenPoint(new Vector3(m3DPos.x, 1.0f, camera.transform.position.z + zFix));
        pos3DOnScreen -= new Vector2(UIManager.Instance.padding.x, -UIManager.Instance.padding.w);

        // Keeps the width set in CreateIcon and centres the panel on the projected point.
        mZoneMarker.relativeRect = new Rect(pos3DOnScreen.x - mZoneMarker.relativeRect.width / 2,
                                            pos3DOnScreen.y - mZoneMarker.face.size.y / 2,
                                            mZoneMarker.relativeRect.width,
                                            mZoneMarker.face.size.y);

        mZoneMarker.SetDirty();

        // A zero width means the caption has not been laid out yet. The panel is updated first,
        // and the caption is then placed with its measured size.
        if (mCaption.relativeRect.width == 0)
        {
            mZoneMarker.Update(mZoneMarker.region, true);
            mCaption.relativeRect = new Rect(-14, -11, mCaption.relativeRect.width, mCaption.relativeRect.height);
        }
    }
}
