/*
 * Sits on the cursor widget and holds over and down face names plus overrideScript, a one-frame
 * flag that other scripts can raise.
 */
using UnityEngine;

public class USAWCursor : UIScript
{
    private UICursor mCursor;

    /// <summary>
    /// Store face names so we can reset them later on.
    /// </summary>
    private string mOverFaceName;
    private string mDownFaceName;

    public bool overrideScript;

    public override void OnInit()
    {
        if (!(base.owner is UICursor))
        {
            // Execution continues after DestroySelf, and the as cast leaves mCursor null when the
            // owner is not a UICursor.
            this.DestroySelf();
        }
        this.mCursor = (base.owner as UICursor);
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        // The flag is cleared on the next update, so a script must set it every frame to keep it
        // raised; USChangeCursor does this while hovered.
        if (this.overrideScript)
        {
            this.overrideScript = false;
            return;
        }
    }

    public void SetFaces(string overFaceName, string downFaceName)
    {
        this.mOverFaceName = overFaceName;
        this.mDownFaceName = downFaceName;
    }

    public void ResetFaces()
    {
        this.mOverFaceName = string.Empty;
        this.mDownFaceName = string.Empty;
    }
}
