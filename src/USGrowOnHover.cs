/*
 * Scales the owner about its resting centre by up to 1 + amount while the mouse is over it, easing
 * the growth factor mSize toward 0 or 1 each frame. The resting rect is captured in mRect when
 * growth starts and restored, in parent-relative coordinates, once the factor is back at 0 or a
 * tween is hovered.
 */
using System;
using UnityEngine;

public class USGrowOnHover : UIScript
{
	private Rect mRect;

	private bool mSaved;

	private float mSize;

	private float mTarget;

	private float mAmount = 0.4f;

	public bool isMoving;

	public float amount
	{
		get
		{
			return mAmount;
		}
		set
		{
			mAmount = value;
		}
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		UIWidget widgetUnderMouse = UIManager.Instance.widgetUnderMouse;
		if (widgetUnderMouse != null)
		{
			USTween script = widgetUnderMouse.GetScript<USTween>();
			// While any tween runs on the hovered widget, growth is cancelled at once and the
			// resting rect is put back.
			if (script != null && script.tweener != null)
			{
				if (mSaved)
				{
					owner.region.SetRect(mRect.xMin - owner.parent.region.calculatedLeft, mRect.yMin - owner.parent.region.calculatedTop, mRect.xMax - mRect.xMin, mRect.yMax - mRect.yMin);
				}
				mSize = (mTarget = 0f);
				mSaved = false;
				return;
			}
			// Target is 1 only when the mouse, converted to UI units, is inside the owner's rect
			// and the hovered widget is the owner or one of its ancestors.
			mTarget = ((owner.region.rect.Contains(Mouse.Instance.position / UIManager.Instance.resolutionScale) && (widgetUnderMouse == owner || owner.IsChildOf(widgetUnderMouse))) ? 1 : 0);
		}
		else
		{
			mTarget = 0f;
		}
		if (mSize == mTarget)
		{
			isMoving = false;
			return;
		}
		isMoving = true;
		if (!mSaved)
		{
			mSaved = true;
			mRect = owner.region.rect;
		}
		mSize = Interpolation.Linear(mSize, mTarget, Time.deltaTime * 10f);
		// Snapping within 0.01 lets the mSize == mTarget check above end the motion.
		if (Mathf.Abs(mSize - mTarget) <= 0.01f)
		{
			mSize = mTarget;
		}
		Vector2 center = new Vector2((mRect.xMin + mRect.xMax) * 0.5f - owner.parent.region.calculatedLeft, (mRect.yMin + mRect.yMax) * 0.5f - owner.parent.region.calculatedTop);
		Vector2 halfSize = new Vector2((mRect.xMax - mRect.xMin) * 0.5f, (mRect.yMax - mRect.yMin) * 0.5f);
		// For example amount 0.4 and mSize 1 multiply each half-size by 1.4, so a 100-wide rect
		// becomes 140 wide around the same centre.
		halfSize *= 1f + mAmount * mSize;
		owner.region.SetRect(center.x - halfSize.x, center.y - halfSize.y, halfSize.x * 2f, halfSize.y * 2f);
		if (mSize == mTarget && mTarget == 0f)
		{
			mSaved = false;
		}
	}

	public override void OnSerializeFrom(TreeNode node)
	{
		if (node.TagIs("Amount"))
		{
			mAmount = node.AsFloat();
		}
	}
}
