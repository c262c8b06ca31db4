/*
 * Gives a button in the Simon game hover growth and a press highlight. Hovering grows the owner
 * and its sibling "High Light" by 5 units on each edge and leaving shrinks them back, while
 * mouse-down shows the highlight and mouse-up hides it. The net scaling is tracked so Deactivate
 * can undo it, and input is ignored while deactivated. Activate replays a hover if the mouse is
 * already over the widget.
 */
using UnityEngine;

public class USSimonWidget : UIScript
{
    public SequenceSimonGame game;

    protected UISubPicture widget;

    protected bool mIsDeactivated = false;
    #region Variable
    UISubPicture mHighlight;

    /// <summary>
    /// Net amount added to every edge; zero means original size.
    /// </summary>
    float mAccumulatedScaledDifference;

    /// <summary>
    /// A copy of the owner's absolute edges taken in OnInit.
    /// </summary>
    protected UIRegion startRegion = new UIRegion();
    #endregion

    public virtual void Deactivate()
    {
        if (mIsDeactivated) return;

        mIsDeactivated = true;
        // Undoes any hover growth now, since the hover-exit event that would shrink it is ignored
        // while deactivated.
        ResetSize();
    }

    public virtual void Activate()
    {
        if (!mIsDeactivated) return;

        mIsDeactivated = false;
        // The mouse position is divided by the resolution scale so it is compared in UI units.
        if (widget.region.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale))
        {
            OnHover(true);
        }
    }

    protected UISubPicture highlight
    {
        get
        {
            if (mHighlight == null)
            {
                // Looked up lazily on first use; ScaleSubpicture goes through this property, so the
                // highlight is found before its first scaling step.
                mHighlight = owner.parent.FindWidget("High Light") as UISubPicture;
            }

            return mHighlight;
        }
    }

    public override void OnInit()
    {
        base.OnInit();
        widget = owner as UISubPicture;
        startRegion.left.mAbsolute = owner.region.left.mAbsolute;
        startRegion.right.mAbsolute = owner.region.right.mAbsolute;
        startRegion.top.mAbsolute = owner.region.top.mAbsolute;
        startRegion.bottom.mAbsolute = owner.region.bottom.mAbsolute;
    }

    public override void OnHover(bool isOverWidget)
    {
        if (mIsDeactivated) return;

        base.OnHover(isOverWidget);

        if (isOverWidget)
        {
            ScaleSubpicture(5);
        }
        else
        {
            ScaleSubpicture(-5);
        }
    }

    public override void OnMouseButton(KeyCode key, Vector2 pos, bool isDown)
    {
        if (mIsDeactivated) return;

        base.OnMouseButton(key, pos, isDown);

        if (isDown)
        {
            highlight.visible = true;
        }
        else
        {
            highlight.visible = false;
        }
    }

    protected virtual void ScaleSubpicture(float difference)
    {
        // With a difference of 5, width and height each grow by 10 and the accumulator goes up by
        // 5; ResetSize then applies -5 and brings it back to 0.
        owner.region.left.mAbsolute -= difference;
        owner.region.right.mAbsolute += difference;
        owner.region.top.mAbsolute -= difference;
        owner.region.bottom.mAbsolute += difference;
        owner.region.SetDirty();

        if (highlight != null)
        {
            mHighlight.region.left.mAbsolute -= difference;
            mHighlight.region.right.mAbsolute += difference;
            mHighlight.region.top.mAbsolute -= difference;
            mHighlight.region.bottom.mAbsolute += difference;
            mHighlight.region.SetDirty();
        }

        mAccumulatedScaledDifference += difference;
    }

    protected void ResetSize()
    {
        ScaleSubpicture(-mAccumulatedScaledDifference);
    }
}
