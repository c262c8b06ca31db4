using UnityEngine;

/// <summary>
/// Tween that can be run several times in a row: each run moves the widget on from where the
/// runs before it left it (previousPos, added to the start location).
/// </summary>

public class USTweenMultiFrames : USTween
{
	// Offset the earlier runs have moved the widget by
	public Vector2 previousPos = Vector2.zero;

	protected override void TweenUpdate()
	{
		if (tweener == null) return;

		bool completed = tweener.elapsedTime >= tweener.duration;
		Vector2 p = tweener.Update(Time.deltaTime) + previousPos;

		if (tweenEdge.Get((byte)TweenEdge.Left)) owner.region.SetLeft(owner.region.left.mRelative, mFromLocation.x + p.x);
		if (tweenEdge.Get((byte)TweenEdge.Top)) owner.region.SetTop(owner.region.top.mRelative, mFromLocation.y + p.y);
		if (tweenEdge.Get((byte)TweenEdge.Right)) owner.region.SetRight(owner.region.right.mRelative, mFromLocation.width + p.x);
		if (tweenEdge.Get((byte)TweenEdge.Bottom)) owner.region.SetBottom(owner.region.bottom.mRelative, mFromLocation.height + p.y);

		if (completed)
		{
			tweener = null;
			previousPos = p;
			if (mOnCompleted != null) mOnCompleted();
		}
	}
}
