/*
 * Moves and resizes the owner widget through a list of segments, each going from one widget's
 * rectangle to another's with its own delay, duration and easing function. A segment either tweens
 * the top-left and bottom-right corners in absolute coordinates, or tweens the center's radius and
 * angle around a center widget together with width and height. Two Tweener2D instances advance in
 * step every update and their output is converted back to edges relative to the parent. When a
 * segment finishes, the next one starts; after the last one, the widget can be hidden, reset to
 * the first segment's start, and the callback receives the owner.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Tween a rectangle to another rect
/// </summary>
public class USRectangleTween : UIScript
{
	#region PUBLIC STRUCTS ------------------------------------------------------------    
    
	public delegate void TweenCompleted(UIWidget source);
	
	/// <summary>
	/// One segment; widgets are looked up by name when read from a TreeNode, and a null widget
	/// resolves to an empty Rect at the origin.
	/// </summary>
	private struct Trajectory
	{
		public UIWidget fromWidget;
		public UIWidget toWidget;
		public UIWidget center;
		public float delay;
		public float duration;
		public bool usePolarCoordinates;
        public TweenInterpolation.TweenFunction tweenFunction;
	}
#endregion

#region PRIVATE PROPERTIES ------------------------------------------------------------

    /// <summary>
    /// Segments play in list order; currentSegment indexes the one running.
    /// </summary>
    private List<Trajectory> trajectory = new List<Trajectory>();
    private Tweener2D tweener1     = null;
    private Tweener2D tweener2     = null;
    private float mStartTime      = 0f;
    private float mDelay          = 0f;
    private float mDuration       = 0f;
	private bool mUsePolarCoordinates = false;
    private TweenCompleted mOnCompleted     = null;
    private Rect mCenter;
    private bool mDisableAtFinish;
    private bool mRestoreInitialPosition;
    private int currentSegment;
    private bool mRunning;
	
	public override void OnVisibilityChanged (bool pState)
	{
		base.OnVisibilityChanged (pState);
		// Becoming visible restarts the current segment from its beginning, with a fresh start
		// time and delay.
		if(pState)
			StartTweening();
	}

    #endregion

    #region PUBLIC METHODS ------------------------------------------------------------

    /// <summary>
    /// Called when the owner needs an update. It calls TweenUpdate() internally on tweening.
    /// </summary>
    public override void OnUpdate(bool dimensionsChanged)
    {
        // Nothing advances while hidden, after the last segment, or before the segment's delay has
        // passed since StartTweening.
        if (owner.visible && mRunning && Time.time > mStartTime + mDelay) 
			TweenUpdate();
    }

    public void Start(UIWidget fromDestination, UIWidget toDestination, float duration, TweenInterpolation.TweenFunction tweenFunction, float delay, TweenCompleted onCompleted)
    {
        Trajectory t = new Trajectory();
		t.fromWidget = fromDestination;
		t.toWidget = toDestination;
		t.delay = delay;
		t.duration = duration;
		t.tweenFunction = tweenFunction;
		mOnCompleted = onCompleted;
        // Each call appends a segment and resets to segment 0, so segments added earlier play
        // again before the new one.
        trajectory.Add(t);
		currentSegment = 0;
		StartTweening();			
		
	}

	private Rect GetRect(UIWidget destinationWidget)
	{
		if(destinationWidget == null)
			return new Rect();
		// Calculated edges are used, so the rect is absolute; a widget spanning 20 to 70
		// horizontally gives x 20 and width 50.
		float width = destinationWidget.region.calculatedRight - destinationWidget.region.calculatedLeft;
		float height = destinationWidget.region.calculatedBottom - destinationWidget.region.calculatedTop;
		Rect resultRect = new Rect(destinationWidget.region.calculatedLeft,destinationWidget.region.calculatedTop,width,height);
		
		return resultRect;
	}

	private void StartTweening()
	{
		// With no segments left, or an empty list, tweening stops and no tweener is created.
		if(currentSegment >= trajectory.Count)
		{
			mRunning = false;
			return;
		}
		mRunning = true;
		Trajectory t = trajectory[currentSegment];
		mDelay = t.delay;
		mDuration = t.duration;
		mUsePolarCoordinates = t.usePolarCoordinates;
		tweener1     = new Tweener2D();
        tweener2     = new Tweener2D();

		SetTweenerCoordinates(GetRect(t.fromWidget),GetRect(t.toWidget),GetRect(t.center),t.tweenFunction);
			
		// The delay is measured from here, so every segment waits its own delay after the previous
		// one ends.
		mStartTime = Time.time;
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
        if (tweener1 != null && tweener2 != null)
        {
			// Both tweeners share one duration, so tweener1 alone decides completion; the flag is
			// read before Update so the final call still writes the end position.
			bool completed = tweener1.elapsedTime >= tweener1.duration;
    	    UpdateGUICoordinates(tweener1.Update(Time.deltaTime), tweener2.Update(Time.deltaTime));
			
			if (completed)
            {		
				 tweener1 = null;
				 tweener2 = null;	
				// After the last segment, the index returns to 0, so a later visibility change
				// replays the whole trajectory.
				if(currentSegment >= trajectory.Count - 1)
				{
					mRunning = false;
					currentSegment = 0;
					if(mDisableAtFinish)
						owner.visible = false;
					if(mRestoreInitialPosition)
					{
						RestoreInitialPosition();        
					}

	                if (mOnCompleted != null)
	                    mOnCompleted(owner);
				}else
				{
					// The next segment starts from its own from widget, not from where the
					// previous segment left the owner.
					currentSegment ++;
					StartTweening();
				}							
			}
        }
    }
	
    #endregion

	#region SelroTro Serialization

    public override void OnSerializeFrom(TreeNode node)
    {
        // Tags are tested independently, and each Trajectory node adds one segment in file order.
        if(node.TagIs("Trajectory"))
        {
            SerialiazeTrajectory(node);

        }if(node.TagIs("DisableAtFinish"))
        {
            mDisableAtFinish = node.AsBool();
        }if(node.TagIs("RestoreInitialPosition"))
        {
            mRestoreInitialPosition = node.AsBool();
        } 
		
    }

    private void SerialiazeTrajectory(TreeNode node)
    {
        Trajectory t = new Trajectory();
		foreach (TreeNode child in node.children)
		{
			if (child.TagIs("From"))
			{
				t.fromWidget = owner.parent.FindWidget(child.AsString());
			}
            else if (child.TagIs("To"))
            {
                t.toWidget = owner.parent.FindWidget(child.AsString());
            }
            else if (child.TagIs("Center"))
            {
                t.center = owner.parent.FindWidget(child.AsString());
            }
			else if (child.TagIs("Delay"))
            {
                t.delay = child.AsFloat();
            }else if (child.TagIs("Duration"))
            {
                t.duration = child.AsFloat();
            }else if (child.TagIs("UsePolarCoordinates"))
            {
                t.usePolarCoordinates = child.AsBool();
            }else if (child.TagIs("TweenFunction"))
            {
                // The enum name is matched case-insensitively; Enum.Parse throws ArgumentException
                // on an unknown name, and names without a case in GetFunctionByType fall back to
                // Linear.
                t.tweenFunction = TweenInterpolation.GetFunctionByType((TweenInterpolation.TweenType)Enum.Parse(typeof(TweenInterpolation.TweenType),child.AsString(),true));
            }
		}
        // Children that are absent keep struct defaults: null widgets, zero delay and duration,
        // and no tween function.
        this.trajectory.Add(t);


    }
    
    #endregion

    private void RestoreInitialPosition()
    {
        Trajectory t = trajectory[0];
        Rect fromRect = GetRect(t.fromWidget);
        float parentTop = owner.parent == null ? 0f : owner.parent.region.calculatedTop;
        float parentLeft = owner.parent == null ? 0f : owner.parent.region.calculatedLeft;
        // The first segment's absolute start rect is converted to offsets from the parent's
        // calculated top-left, or used as is without a parent.
        owner.region.SetTop(0,fromRect.yMin-parentTop);
        owner.region.SetLeft(0,fromRect.xMin-parentLeft);
        owner.region.SetBottom(0,fromRect.yMax-parentTop);
        owner.region.SetRight(0,fromRect.xMax-parentLeft);
    }

    private void SetTweenerCoordinates(Rect fromLocation, Rect toLocation, Rect center, TweenInterpolation.TweenFunction tweenFunction)
    {
        this.mCenter = center;

        if(!this.mUsePolarCoordinates)
        {

            // Cartesian mode: tweener1 carries the top-left corner and tweener2 the bottom-right
            // corner, both absolute.
            tweener1.Tween(new Vector2(fromLocation.xMin,fromLocation.yMin),new Vector2(toLocation.xMin,toLocation.yMin),mDuration,tweenFunction);
            tweener2.Tween(new Vector2(fromLocation.xMax,fromLocation.yMax),new Vector2(toLocation.xMax,toLocation.yMax),mDuration,tweenFunction);
        }else
        {
            // Polar mode: tweener1 carries (radius, angle in degrees) of the rect center around
            // the center rect's center, and tweener2 carries (width, height).
            tweener1.Tween(GetPolarCoordinates(fromLocation.center,center.center),GetPolarCoordinates(toLocation.center,center.center),mDuration,tweenFunction);
            tweener2.Tween(new Vector2(fromLocation.width,fromLocation.height),new Vector2(toLocation.width,toLocation.height),mDuration,tweenFunction);
            
        }
    }

	private Vector2 GetPolarCoordinates(Vector2 point, Vector2 origin)
	{
		Vector2 result = new Vector2();		
		Vector2 lineVector = point-origin;
		
		result.x = lineVector.magnitude;
		// Atan2 gives -180 to 180 degrees; for point (0,-10) around (0,0) it gives -90, which the
		// next step turns into 270. The angle change is the plain difference, so 350 to 10 degrees
		// sweeps -340.
		result.y = (float) (Math.Atan2(lineVector.y, lineVector.x)/Math.PI*180.0);
		
		// Normalizing the angle
		if (result.y < 0)
			result.y += 360f;
		
		return result;
	}
	
    private void UpdateGUICoordinates(Vector2 coordinate1, Vector2 coordinate2)
    {
        if (!mUsePolarCoordinates)
        {
            // Without a parent the absolute coordinates are written as they are; otherwise they
            // are shifted by the parent's calculated top-left to become relative.
            if(owner.parent == null)
            {
                owner.region.SetTop(0,coordinate1.y);
                owner.region.SetLeft(0,coordinate1.x);
                owner.region.SetBottom(0,coordinate2.y);
                owner.region.SetRight(0,coordinate2.x);
            }else
            {
                owner.region.SetTop(0,coordinate1.y-owner.parent.region.calculatedTop);
                owner.region.SetLeft(0,coordinate1.x-owner.parent.region.calculatedLeft);
                owner.region.SetBottom(0,coordinate2.y-owner.parent.region.calculatedTop);
                owner.region.SetRight(0,coordinate2.x-owner.parent.region.calculatedLeft);
            }
        }
        else
        {
            // Half the tweened size, used to place the rect's edges around the point computed from
            // radius and angle.
            Vector2 halfWidth = coordinate2/2;
            
            if(owner.parent != null)
            {
                // Example: center (100,100), radius 10, angle 0 and size (20,10) give top 95, left
                // 100, bottom 105 and right 120 before the parent offset; each offset is floored
                // to a whole number.
                owner.region.SetTop(0,mCenter.center.y
                    +(int)(Math.Floor(coordinate1.x*Math.Sin(coordinate1.y/180*Math.PI)))-halfWidth.y -owner.parent.region.calculatedTop);
                owner.region.SetLeft(0,mCenter.center.x
                    +(int)(Math.Floor(coordinate1.x*Math.Cos(coordinate1.y/180*Math.PI)))-halfWidth.x -owner.parent.region.calculatedLeft);

                owner.region.SetBottom(0,mCenter.center.y
                    +(int)(Math.Floor(coordinate1.x*Math.Sin(coordinate1.y/180*Math.PI)))+halfWidth.y -owner.parent.region.calculatedTop);
                owner.region.SetRight(0,mCenter.center.x
                    +(int)(Math.Floor(coordinate1.x*Math.Cos(coordinate1.y/180*Math.PI)))+halfWidth.x -owner.parent.region.calculatedLeft);
            }else
            {
                owner.region.SetTop(0,mCenter.center.y+(int)(Math.Floor(coordinate1.x*Math.Sin(coordinate1.y/180*Math.PI)))-halfWidth.y);
                owner.region.SetLeft(0,mCenter.center.x+(int)(Math.Floor(coordinate1.x*Math.Cos(coordinate1.y/180*Math.PI)))-halfWidth.x);

                owner.region.SetBottom(0, mCenter.center.y + (int)(Math.Floor(coordinate1.x * Math.Sin(coordinate1.y / 180 * Math.PI))) + halfWidth.y);
                owner.region.SetRight(0, mCenter.center.x + (int)(Math.Floor(coordinate1.x * Math.Cos(coordinate1.y / 180 * Math.PI))) + halfWidth.x);
            }
            
        }
    }
}
