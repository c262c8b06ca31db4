/*
 * Moves the owner's edges from one rectangle to another with a linear tween, using vector
 * components as left, right, top and bottom. A vertical offset peaks midway along the horizontal
 * path, so the widget travels in an arc. MoveWidget starts the motion and each OnUpdate applies
 * the tweened edges. On arrival the completion callback runs once and the script destroys itself.
 */
using UnityEngine;


public class USMoveAndScaleWidget : UIScript
{
	public delegate void CompletionCallback(object callbackData);

	private bool mStarted = false;
	private Vector4 mEndPosition = Vector4.zero;
	private float mVerticalShift = 0.0f;
	private float mXCentre = 0.0f;
	private float mScaleFactor = 0.0f;
	private CompletionCallback mCompletionCallback = null;
	private object mCallbackData = null;
	private Tweener4D mTweener = new Tweener4D();


	public void MoveWidget(Vector4 startPosition, Vector4 endPosition, float verticalShift, float duration, CompletionCallback completionCallback, object callbackData = null)
	{
		mEndPosition = endPosition;
		
		// mXCentre is the horizontal midpoint between the start and end centres, and mScaleFactor
		// is the squared distance from the start centre to it; start centre 0 and end centre 100
		// give mXCentre 50 and mScaleFactor 2500.
		mXCentre = (startPosition.x + startPosition.y + endPosition.x + endPosition.y) / 4.0f;
		float delta = mXCentre - (startPosition.x + startPosition.y) / 2.0f;
		mScaleFactor = delta * delta;

		mVerticalShift = verticalShift;
		
		mCompletionCallback = completionCallback;
		mCallbackData = callbackData;
		mStarted = true;
		
		mTweener.Tween(startPosition, endPosition, duration, TweenInterpolation.Linear);
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		if(mStarted)
		{
			Vector4 position = mTweener.Update(Time.deltaTime);
			
			float delta = mXCentre - (position.x + position.y) / 2.0f;
			float verticalShift = 0.0f;
			if(mScaleFactor != 0.0f)
			{
				// The shift follows a parabola that is zero at the start and end centres and full
				// at the midpoint; with the numbers above, a centre of 25 gives 1 - 625/2500 =
				// 0.75 of mVerticalShift. When the start and end centres match, mScaleFactor is
				// zero and no shift is applied.
				verticalShift = mVerticalShift * (1 - (delta * delta) / mScaleFactor);
			}

			owner.region.SetLeft(owner.region.left.mRelative, position.x);
			owner.region.SetRight(owner.region.right.mRelative, position.y);
			owner.region.SetTop(owner.region.top.mRelative, position.z + verticalShift);
			owner.region.SetBottom(owner.region.bottom.mRelative, position.w + verticalShift);
			owner.visible = true;
			
			if(position == mEndPosition)
			{
				if(mCompletionCallback != null)
				{
					CompletionCallback callback = mCompletionCallback;
					mCompletionCallback = null;
					callback(mCallbackData);
				}
				// DestroySelf triggers OnDestroy, which only invokes a callback that has not
				// already run.
				DestroySelf();
			}
		}
	}
	
	public override void OnDestroy()
	{
		// If the script is destroyed before the tween reaches its end, the pending callback still
		// runs here with the stored data.
		if(mCompletionCallback != null)
		{
			mCompletionCallback(mCallbackData);
		}
	}
}
