/*
 * Moves the owner to the end of its parent's children list when the pointer is over the owner and
 * the owner's centre is the nearest sibling centre to the pointer.
 */
using System;
using UnityEngine;

public class USBringToFrontOfSiblings : UIScript
{
    public override void OnUpdate(bool dimensionsChanged)
    {
        // Converted to UI units so it matches the region rectangles.
        Vector2 mousePosition = Mouse.Instance.position / UIManager.Instance.resolutionScale;
        if (!base.owner.region.rect.Contains(mousePosition))
        {
            return;
        }
        if (base.owner.parent == null)
        {
            return;
        }
        if (base.owner.parent.children.Count <= 0)
        {
            return;
        }
        // The owner is already last, so there is nothing to move.
        if (base.owner.parent.children[base.owner.parent.children.Count - 1] == base.owner)
        {
            return;
        }
        float closestDistance = 0f;
        UIWidget closestWidget = null;
        foreach (UIWidget current in base.owner.parent.children)
        {
            float centerX = 0.5f * (current.region.rect.xMin + current.region.rect.xMax);
            float centerY = 0.5f * (current.region.rect.yMin + current.region.rect.yMax);
            Vector2 center = new Vector2(centerX, centerY);
            float distance = Vector2.Distance(mousePosition, center);
            // The null check lets the first sibling set the starting distance; the strict
            // comparison keeps the earlier sibling on ties.
            if (closestWidget == null || distance < closestDistance)
            {
                closestDistance = distance;
                closestWidget = current;
            }
        }
        // Remove followed by Add moves the owner to the end; SetDirty on the parent marks it for
        // refresh.
        if (closestWidget == base.owner && base.owner.parent.children.Remove(base.owner))
        {
            base.owner.parent.children.Add(base.owner);
            base.owner.parent.SetDirty();
        }
    }
}
