/*
 * Changes the cursor image while the pointer is over the owner widget: the down face while the
 * left button is held, and the over face otherwise. Each hovered frame it also raises
 * USAWCursor.overrideScript on the cursor. If either face name is unset at init, both are replaced
 * with CursorManager defaults.
 */
using UnityEngine;

public class USChangeCursor : UIScript
{
    private bool mIsOver;

    private string mOverFaceName = string.Empty;
    private string mDownFaceName = string.Empty;

    /// <summary>
    /// This is called when the owner widget is initialized.
    /// </summary>
    public override void OnInit()
    {
        // If only one face is configured, that one is also replaced, because both are reset
        // together.
        if (mOverFaceName == string.Empty || mDownFaceName == string.Empty)
        {
            mOverFaceName = CursorManager.buttonOverFace;
            mDownFaceName = CursorManager.buttonClickFace;
        }
    }

    /// <summary>
    /// This is called whenever the mouse hovers over the owner widget.
    /// </summary>
    /// <param name="isOverWidget"></param>
    public override void OnHover(bool isOverWidget)
    {
        this.mIsOver = isOverWidget;
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        if (mIsOver)
        {
            UICursor cursor = UIManager.Instance.cursor;

            // USAWCursor clears the flag on its own update, so it is raised again every hovered
            // frame.
            USAWCursor script = cursor.GetScript<USAWCursor>();
            if (script != null)
            {
                script.overrideScript = true;
            }

            if (Mouse.Instance.IsButtonDown(KeyCode.Mouse0))
            {
                cursor.image.SetFace(mDownFaceName, true);
                // Returning here keeps the over face from replacing the down face in the same
                // frame.
                return;
            }
            cursor.image.SetFace(mOverFaceName, true);
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        // The base OnSerializeFrom is not called, and tags other than these two are ignored.
        if (node.TagIs("OverFace"))
        {
            mOverFaceName = node.AsString();
        }
        else if (node.TagIs("DownFace"))
        {
            mDownFaceName = node.AsString();
        }
    }
}
