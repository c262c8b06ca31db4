/*
 * Ties the parent widget's visibility to the owner: a visible owner shows its parent on every
 * update, and when the owner becomes hidden the parent is hidden once.
 */
using UnityEngine;

public class USHomeInvitePopUp : UIScript
{
    private bool mVisible;
    public override void OnInit()
    {
        base.OnInit();
        mVisible = owner.visible;
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);
        if (owner.visible)
        {
            owner.parent.visible = true;
        }
        if (mVisible != owner.visible)
        {
            mVisible = owner.visible;
            if (!mVisible && owner.parent != null) owner.parent.visible = false;
        }

    }

}
