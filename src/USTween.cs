/*
 * Tweens selected edges of the owner widget by offsets from where they stood at OnInit, using one
 * Tweener2D. Start prepares the tweener and records the start time and delay; each OnUpdate after
 * the delay calls TweenUpdate. TweenUpdate applies x to the left and right edges and y to the top
 * and bottom edges, depending on the tweenEdge flags. On the call that finds the tween finished,
 * it drops the tweener and runs the completion callback once.
 */
using System;
using UnityEngine;

/// <summary>
/// Tween for Vector2 (for floats)
/// </summary>
public class USTween : UIScript
{
	public delegate void TweenCompleted();
	
	/// <summary>
	/// Bit values for the edge flags; All combines the four single edges, and Whole adds one more
	/// bit to them.
	/// </summary>
	public enum TweenEdge 
	{
		Left = 0x01,
		Right = 0x02,
		Top = 0x04,
		Bottom = 0x08,
		All = 0x0F,
		Whole = 0x1F
	}
    #region PROPERTIES ------------------------------------------------------------

	public Tweener2D tweener         = null;
	protected  Rect mFromLocation;
	protected TweenCompleted mOnCompleted     = null;
	
	protected float mDelay           = 0f;
	protected float mStartTime       = 0f;
	
	
	protected Flags mTweenEdge = new Flags();
	public Flags tweenEdge {
		get { return this.mTweenEdge; }
	}
    #endregion

    public override void OnInit()
    {
		// The absolute edges are captured as they are, so width and height hold the right and
		// bottom edge positions, not sizes; TweenUpdate adds offsets to those positions.
		float x = owner.region.left.mAbsolute;
		float y = owner.region.top.mAbsolute;
		float width = owner.region.right.mAbsolute;
		float height = owner.region.bottom.mAbsolute;
		
		mFromLocation = new Rect(x,y,width,height);
    }

    public override void OnMouseMove(Vector2 pos, Vector2 delta, bool dragging)
    {
    }

    /// <summary>
    /// Called when the owner needs an update. It calls TweenUpdate() internally on tweening.
    /// </summary>
    public override void OnUpdate(bool dimensionsChanged)
    {
        base.OnUpdate(dimensionsChanged);
		// Runs every frame after the delay, even when no tween is active, in which case
		// TweenUpdate does nothing.
		if (Time.time > mStartTime + mDelay) TweenUpdate();
    }

    #region PUBLIC METHODS ------------------------------------------------------------

	/// <summary>
    /// Start tweening with default start condition and callback
    /// </summary>
    public void Start(Vector2 from, Vector2 to, float duration, TweenInterpolation.TweenFunction tweenFunction, float delay)
    {
        Start(from, to, duration,tweenFunction, delay, null);
    }

    /// <summary>
    /// Start tweening.
    /// </summary>
    public void Start(Vector2 from, Vector2 to, float duration, TweenInterpolation.TweenFunction tweenFunction, float delay, TweenCompleted onCompleted)
    {
		// An existing tweener is reused, so calling Start during a tween restarts it from the new
		// values.
		if(tweener == null)
			tweener     = new Tweener2D();
       	
		tweener.Tween(from,to,duration,tweenFunction);
			
		mStartTime = Time.time;
		mDelay = delay;
        mOnCompleted = onCompleted;
	}

    /// <summary>
    /// Use this to force the tweening by one update 
    /// </summary>
    public void ForceUpdate()
    {
        TweenUpdate();
    }

    #endregion

	#region PRIVATE METHODS --------------------------------------------------------

    /// <summary>
    /// Called to update the tweening
    /// </summary>
    protected virtual void TweenUpdate()
    {
        // if the tweening object is attached
        if (tweener != null) 
		{
			
			// Read before Update, so the frame that writes the end value is the one that also
			// completes; starting at offset 0 with left at 50 and tweening to (100,0) moves left
			// from 50 to 150.
			bool completed = tweener.elapsedTime >= tweener.duration;
    	    Vector2 newPosition = tweener.Update(Time.deltaTime);
			if(tweenEdge.Get((byte)TweenEdge.Left))
			{
				// The edge's current relative value is passed back unchanged, and only its
				// position changes.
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
			
			if (completed)
            {		
				// The tweener is cleared before the callback, so a callback that calls Start
				// creates a new tweener that is not cleared afterwards.
				tweener = null;

                if (mOnCompleted != null) 
					mOnCompleted();
			}
		}
	}
	
    #endregion
}
