using UnityEngine;

/// <summary>
/// Shows the event's Texture2D in the owning picture. Owners that are not pictures are ignored.
/// </summary>
public class USSetTextureEvent : GameEvents
{
    public override void FireEvent(object param)
    {
        UIPicture widget = owner as UIPicture;
        if (widget != null && param is Texture2D)
        {
            widget.texture = (Texture2D)param;
        }
    }
}
