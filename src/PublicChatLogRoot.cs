/*
 * Keeps the chat log translucent unless the pointer is over it or one of its configured parts, and
 * then shows it fully opaque. Each update while visible, it reruns the UI manager's under-mouse
 * search, tests the result against the owner's region and a set of name fragments, and then
 * restores the manager's earlier result. The alpha value and the part names come from serialized
 * tags. isOnHover switches between full alpha and the configured transparency.
 */
using System;
using UnityEngine;

/// <summary>
/// Parent script of public chat log interface for handling transparency.
/// </summary>
public class PublicChatLogRoot : UIScript
{
    private float mTransparencyAlpha = 0.4f;
    private bool mIsHovered;

    /// <summary>
    /// Part names default to empty, and string.Contains(string.Empty) is true, so a missing tag
    /// lets any named widget inside the owner's region count as hovered.
    /// </summary>
    private string mChatPanel = string.Empty;
    private string mUpBtn     = string.Empty;
    private string mDownBtn   = string.Empty;
    private string mSliderTrack = string.Empty;
    private string mSliderKnob  = string.Empty;

    public override void OnInit()
    {
        base.OnInit();

        // A hidden log keeps its current alpha at init; OnUpdate applies the transparency once the
        // log is visible.
        if (owner.visible)
        {
            owner.alpha = mTransparencyAlpha;
        }
    }

    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);

        if (owner.visible)
        {
            // The manager's current result is saved here so it can be put back at the end of this
            // update.
            UIWidget oldWidgetUnderMouse = UIManager.Instance.widgetUnderMouse;
            // Reruns the search so that widgetUnderMouse reflects the pointer position in this
            // frame.
            UIManager.Instance.FindWidgetUnderMouse(1);
            UIWidget forcedWidgetUnderMouse = UIManager.Instance.widgetUnderMouse;

            // The mouse position is divided by resolutionScale to put it in UI units before the
            // region test; both the region test and a name match must pass.
            if (owner.region.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale) &&
                forcedWidgetUnderMouse != null &&
                (forcedWidgetUnderMouse.name.Contains(USTogglePublicChatLog.publicChatGridName) ||
                 forcedWidgetUnderMouse.name.Contains(mChatPanel) ||
                 forcedWidgetUnderMouse.name.Contains(mUpBtn) ||
                 forcedWidgetUnderMouse.name.Contains(mDownBtn) ||
                 forcedWidgetUnderMouse.name.Contains(mSliderTrack) ||
                 forcedWidgetUnderMouse.name.Contains(mSliderKnob)))
            {
                // isOnHover(true) runs only when the pointer first enters, not on every frame it
                // stays.
                if (!mIsHovered)
                {
                    mIsHovered = true;
                    isOnHover(true);
                }
            }
            else
            {
                // This branch runs every frame the pointer is away, so the translucent alpha is
                // reapplied each time.
                mIsHovered = false;
                isOnHover(false);
            }

            // Puts back the widget found before the forced search.
            UIManager.Instance.SetWidgetUnderMouse(oldWidgetUnderMouse);
        }
    }

    /// <summary>
    /// Forwards the hover state to the base OnHover, then sets alpha to 1 when hovered and to
    /// mTransparencyAlpha otherwise.
    /// </summary>
    public void isOnHover(bool isOverWidget)
    {
        base.OnHover(isOverWidget);

        if (isOverWidget)
        {
            owner.alpha = 1.0f;
        }
        else
        {
            owner.alpha = mTransparencyAlpha;
        }
    }

    public override void OnSerializeFrom(TreeNode node)
    {
        base.OnSerializeFrom(node);

        // Transparency is read as a float alpha, for example the default 0.4; the other tags
        // supply name fragments for the hover test.
        if (node.TagIs("Transparency"))
        {
            mTransparencyAlpha = node.AsFloat();
        }
        else if (node.TagIs("Panel"))
        {
            mChatPanel = node.AsString();
        }
        else if (node.TagIs("Up Button"))
        {
            mUpBtn = node.AsString();
        }
        else if (node.TagIs("Down Button"))
        {
            mDownBtn = node.AsString();
        }
        else if (node.TagIs("Slider Track"))
        {
            mSliderTrack = node.AsString();
        }
        else if (node.TagIs("Slider Knob"))
        {
            mSliderKnob = node.AsString();
        }
    }
}
