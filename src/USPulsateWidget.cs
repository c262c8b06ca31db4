/*
 * Makes the owner grow and shrink around its original edges by tweening an amount from 0 to
 * mIncrement and back with sinusoidal easing. Direction swaps at each end of the range. Pulsate
 * starts the cycle. The edges captured at init are restored on destroy.
 */
using UnityEngine;

public class USPulsateWidget: UIScript
{
	private bool mIncreasing = false;
	private Tweener2D mTweener = new Tweener2D();
	private int mIncrement = 0;
	private float mDuration = 0.0f;
	
	//Save original position
	private float mLeft = 0;
	private float mRight = 0;
	private float mTop = 0;
	private float mBottom = 0;


	public void Pulsate(int increment, float duration)
	{
		mIncrement = increment;
		mDuration = duration;
		mIncreasing = true;
		mTweener.Tween(new Vector2(0.0f, 0.0f), new Vector2(mIncrement, 0.0f), mDuration, TweenInterpolation.SinusoidalEaseInOut);
	}

	public override void OnInit()
	{
		mLeft = owner.region.left.mAbsolute;
		mRight = owner.region.right.mAbsolute;
		mTop = owner.region.top.mAbsolute;
		mBottom = owner.region.bottom.mAbsolute;
	}

	public override void OnDestroy()
	{
		owner.region.SetLeft(owner.region.left.mRelative, mLeft);
		owner.region.SetRight(owner.region.right.mRelative, mRight);
		owner.region.SetTop(owner.region.top.mRelative, mTop);
		owner.region.SetBottom(owner.region.bottom.mRelative, mBottom);
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		// Until Pulsate is called with a positive increment and duration, updates do nothing; zero
		// or negative values keep the effect off.
		if(mIncrement > 0 && mDuration > 0.0f)
		{
			Vector2 position = mTweener.Update(Time.deltaTime);

			// Every edge moves outward by the tweened amount, so with an increment of 4 the widget
			// is 8 units wider and 8 taller at its peak.
			owner.region.SetLeft(owner.region.left.mRelative, mLeft - position.x);
			owner.region.SetRight(owner.region.right.mRelative, mRight + position.x);
			owner.region.SetTop(owner.region.top.mRelative, mTop - position.x);			// Oscialate IN and OUT
			owner.region.SetBottom(owner.region.bottom.mRelative, mBottom + position.x);
			
			// Direction flips only when the tween lands exactly on mIncrement or 0, and the next
			// tween starts from that end.
			if(mIncreasing && position.x == mIncrement)
			{
				mIncreasing = false;
				mTweener.Tween(new Vector2(mIncrement, 0.0f), new Vector2(0.0f, 0.0f), mDuration, TweenInterpolation.SinusoidalEaseInOut);
			}
			else if(!mIncreasing && position.x == 0.0f)
			{
				mIncreasing = true;
				mTweener.Tween(new Vector2(0.0f, 0.0f), new Vector2(mIncrement, 0.0f), mDuration, TweenInterpolation.SinusoidalEaseInOut);
			}
		}
	}
}
