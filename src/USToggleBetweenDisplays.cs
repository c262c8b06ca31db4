/*
 * Crossfades between two widgets, named by the Normal and Hover settings, as the mouse enters or
 * leaves this script's owner. The names resolve under the configured Parent, or else under the
 * owner's direct parent. Found widgets are cached, and fade scripts are added only when the hover
 * state changes.
 */
using UnityEngine;

public class USToggleBetweenDisplays : USFrameAwareScript
{
	private bool mPrevHover;
	private string mNormal;
	private string mHover;
	private string mParent;
    private UIWidget mNormalWidget;
    private UIWidget mHoverWidget;

	public USToggleBetweenDisplays() { }

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mNormal != null && mHover != null)
		{
			UIWidget parent = null;
			// First try the specified parent.
			if (mParent != null)
			{
				parent = parentFrame.FindWidget(mParent);
			}
			// If that fails, try the direct parent.
			if (parent == null)
			{
				parent = owner.parent;
			}

            // A widget is cached once it is found. A missing one is searched for again on each
            // update.
            if (mNormalWidget == null)
            {
                mNormalWidget = parent.FindWidget(mNormal);
            }
            if (mHoverWidget == null)
            {
                mHoverWidget = parent.FindWidget(mHover);
            }

			if (mNormalWidget != null && mHoverWidget != null)
			{
				// The mouse position is divided by the resolution scale to compare it in the same
				// units as the owner's region.
				bool isHovered = owner.region.rect.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale);
				// mPrevHover starts false, so nothing fades until the pointer first enters.
				if (isHovered != mPrevHover)
				{
					if (isHovered)
					{
						mNormalWidget.AddScript<USFadeOut>();
                        mHoverWidget.AddScript<USFadeIn>();
					}
					else
					{
						mNormalWidget.AddScript<USFadeIn>();
						mHoverWidget.AddScript<USFadeOut>();
					}

					mPrevHover = isHovered;
				}
			}
		}
	}

	/// <summary>
	/// Called once per setting node. Unknown tags are ignored, and both Normal and Hover must be
	/// set before OnUpdate does anything.
	/// </summary>
	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Normal"))
		{
			mNormal = node.AsString();
		}
		else if (node.TagIs("Hover"))
		{
			mHover = node.AsString();
		}
		else if (node.TagIs("Parent"))
		{
			mParent = node.AsString();
		}
	}
}
