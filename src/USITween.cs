/*
 * Rect tween built on USTween whose TweenUpdate repeats the base per-edge update and also handles
 * the Whole edge flag; completion and the callback work as in the base class.
 */
using UnityEngine;

/// <summary>
/// Tween for rect (integers)
/// </summary>
class USITween : USTween
{
	#region PUBLIC METHODS ------------------------------------------------------------

    protected override void TweenUpdate()
	{
		if (tweener != null) 
		{
			
			bool completed = tweener.elapsedTime >= tweener.duration;
    	    Vector2 newPosition = tweener.Update(Time.deltaTime);
			if(tweenEdge.Get((byte)TweenEdge.Left))
			{
				owner.region.SetLeft(owner.region.left.mRelative,mFromLocation.x+newPosition.x);
			}
			if(tweenEdge.Get((byte)TweenEdge.Top))
			{
				owner.region.SetTop(owner.region.top.mRelative,mFromLocation.y+newPosition.y);
			}
			if(tweenEdge.Get((byte)TweenEdge.Right))
			{
				owner.region.SetRight(owner.region.right.mRelative,mFromLocation.width+newPosition.x);
			}
			if(tweenEdge.Get((byte)TweenEdge.Bottom))
			{
				owner.region.SetBottom(owner.region.bottom.mRelative,mFromLocation.height+newPosition.y);
			}
			if (tweenEdge.Get((byte)TweenEdge.Whole)) 
			{
				Rect r = owner.region.rect;
				// For Whole, the tweened x becomes the rect's x directly rather than an offset
				// from mFromLocation, while y, width and height are taken unchanged from the
				// current rect.
				owner.region.SetRect(newPosition.x,r.y,r.width,r.height);
			}
			
			if (completed)
            {		
				tweener = null;
                if (mOnCompleted != null) 
					mOnCompleted();
			}
		}
	}

    #endregion
}
