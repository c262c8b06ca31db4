/*
 * Records the owner's absolute edges on SavePosition and writes them back on RestorePosition,
 * keeping each edge's current relative anchor.
 */
using UnityEngine;

public class USPositionSaver : UIScript
{
    private Rect mOriginalLocation;

    public void SavePosition()
    {
        float left = owner.region.left.mAbsolute;
        float top = owner.region.top.mAbsolute;
        float right = owner.region.right.mAbsolute;
        float bottom = owner.region.bottom.mAbsolute;

        // The Rect is only a holder: its x, y, width and height slots store left, top, right and
        // bottom, not a size.
        mOriginalLocation = new Rect(left, top, right, bottom);
    }

    public void RestorePosition()
    {

        // Calling this before SavePosition applies the default Rect and sets every absolute edge
        // to zero.
        owner.region.SetLeft(owner.region.left.mRelative, mOriginalLocation.x);
        owner.region.SetRight(owner.region.right.mRelative, mOriginalLocation.width);
        owner.region.SetTop(owner.region.top.mRelative, mOriginalLocation.y);
        owner.region.SetBottom(owner.region.bottom.mRelative, mOriginalLocation.height);
    }
}
