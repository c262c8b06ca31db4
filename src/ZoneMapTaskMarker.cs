/*
 * Marks a task object on the zone map with its icon and a blue text label above it that shows the
 * tooltip.
 */
using UnityEngine;

class ZoneMapTaskMarker : ZoneMapObjectMarker
{
    private UITextArea mText;

    public ZoneMapTaskMarker(string iconName, string iconUrl, string faceName, string tooltip, GameObject go)
    : base(iconName, iconUrl, faceName, tooltip, go, Layer.Common)
    {
        mText = mZoneMarker.parent.AddWidget<UITextArea>(iconName + "_0Text");
        mText.text = mZoneMarker.tooltip ?? string.Empty;
        mText.textColor = Color.blue;
        mText.font = UIManager.Instance.GetFont("FONT 20 Privaza AW Titling");
        UpdateLocation();
    }

    public override void UpdateLocation()
    {
        base.UpdateLocation();

        // The base constructor calls UpdateLocation before mText exists, so the label is placed
        // only once it has been created. The label's centre sits on the icon's left edge, and its
        // bottom sits 10 above the icon's top.
        if (mText != null && mText.font != null)
        {
            float textWidth = mText.font.GetSize(mText.text);

            mText.relativeRect = new Rect(mZoneMarker.relativeRect.xMin - textWidth / 2,
                                          mZoneMarker.relativeRect.yMin - mText.font.size - 10,
                                          textWidth,
                                          mText.font.size);
        }
    }
}
