/*
 * Button that puts the mouse into recycle mode. A click, allowed only while the HUD inventory is
 * enabled, sets the shared IsInRecycleMode flag. It also switches the cursor to the sell face and
 * the bin icon to its highlighted face, and registers click and move handlers on their own mouse
 * layer. Those handlers keep the mode while the pointer is over inventory items and leave it
 * through ExitRecycleMode, which undoes each change.
 */
using UnityEngine;

public class USRecycleItem : UIScript
{
    /// <summary>
    /// The same layer is used to add and to remove the mouse handlers, so the two must match.
    /// </summary>
    const int mMouseClickEventLayer = 1999;
    string mNormalFace = "Button SellItem: Enabled";
    string mHighlightedFace = "Button SellItem: Highlighted";
    string mRecycleBinIconWidget = "new Icon RecycleBin 7";

    public static bool IsInRecycleMode = false;

    public override void OnMouseClick(KeyCode key, Vector2 pos)
    {
        if (!HUDManager.Instance.InventoryEnabled())
        {
            return;
        }

        base.OnMouseClick(key, pos);

        // set mouse into recycle mode
        IsInRecycleMode = true;

        USAWCursor script = UIManager.Instance.cursor.GetScript<USAWCursor>();
        if (script != null)
        {
            script.SetFaces(CursorManager.sellFace, CursorManager.sellFace);
        }
        SetRecycleIcon(mHighlightedFace);
        Mouse.Instance.AddOnClick(mMouseClickEventLayer, OnMouseClickInRecycleMode);
        Mouse.Instance.AddOnMove(mMouseClickEventLayer, OnMouseMoveInRecycleMode);
    }
    private void SetRecycleIcon(string face)
    {
        // If the icon is missing or is not a UISubPicture, it is left unchanged.
        UISubPicture icon = owner.FindWidget(mRecycleBinIconWidget) as UISubPicture;
        if (icon != null)
        {
            icon.SetFace(face);
        }
    }
    private void ExitRecycleMode()
    {
        // remove button click and move handlers added by recycle mode.
        USAWCursor script = UIManager.Instance.cursor.GetScript<USAWCursor>();
        if (script != null)
        {
            script.ResetFaces();
        }
        SetRecycleIcon(mNormalFace);
        Mouse.Instance.RemoveOnClick(mMouseClickEventLayer);
        Mouse.Instance.RemoveOnMove(mMouseClickEventLayer);

        // turn off recylelcle mode
        IsInRecycleMode = false;
    }
    /// <summary>
    /// A click on an inventory item returns false and keeps recycle mode; any other click,
    /// including one on empty space, ends the mode and is reported as consumed.
    /// </summary>
    public bool OnMouseClickInRecycleMode(KeyCode key, Vector2 pos)
    {
        // The screen position is divided by the resolution scale before the widget lookup.
        UIWidget widget = UIManager.Instance.root.FindWidget(pos / UIManager.Instance.resolutionScale);
        if (widget != null)
        {
            USInventoryItem inventoryItem = widget.GetScript<USInventoryItem>();
            if (inventoryItem != null)
            {
                return false;
            }
        }

        ExitRecycleMode();
        // current click consumed
        return true;
    }

    private bool OnMouseMoveInRecycleMode(Vector2 pos, Vector2 delta, bool dragging)
    {
        // Starting a drag ends recycle mode without consuming the move.
        if (dragging)
        {
            ExitRecycleMode();
            return false;
        }

        // Hovering an inventory item shows the sell-over face and any other widget the plain sell
        // face; over no widget the cursor is left as it is.
        UIWidget widget = UIManager.Instance.root.FindWidget(pos / UIManager.Instance.resolutionScale);
        if (widget != null)
        {
            USAWCursor script = UIManager.Instance.cursor.GetScript<USAWCursor>();
            if (script != null)
            {
                USInventoryItem inventoryItem = widget.GetScript<USInventoryItem>();
                if (inventoryItem != null)
                {
                    script.SetFaces(CursorManager.sellOverFace, CursorManager.sellOverFace);
                }
                else
                {
                    script.SetFaces(CursorManager.sellFace, CursorManager.sellFace);
                }
            }
        }
        return false;
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        // Each tag overrides one of the defaults set on the fields.
        if (node.TagIs("Normal Face"))
        {
            mNormalFace = node.AsString();
        }
        else if (node.TagIs("Highlighted Face"))
        {
            mHighlightedFace = node.AsString();
        }
        else if (node.TagIs("Recycle Icon"))
        {
            mRecycleBinIconWidget = node.AsString();
        }
    }
}
//EOF
