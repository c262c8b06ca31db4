/*
 * Interpolates two, three or four float components from a start vector to an end vector over a
 * duration, with one TweenInterpolation.TweenFunction applied to every component. Tween stores the
 * start, the difference to the end and the duration, and resets elapsed time. Each Update samples
 * the function at elapsed/duration and then advances elapsed time by the frame delta. Callers
 * detect completion themselves by comparing elapsedTime with duration before calling Update.
 */
using UnityEngine;

public abstract class Tweener
{
	protected float mDuration;
	protected float mElapsedTime;
  	protected TweenInterpolation.TweenFunction mTweenFunction;

    public float duration { get { return mDuration; } }
    public float elapsedTime { get { return mElapsedTime; } }
} 

public class Tweener2D : Tweener
{
    Vector2 mFromPosition;
    Vector2 mChange;
    

	public Tweener2D()
	{
	}

	public void Tween(Vector2 from, Vector2 to, float duration, TweenInterpolation.TweenFunction tweenFunction)
	{
		mFromPosition = from;
        // The difference is stored rather than the end point because every TweenFunction takes
        // (start, change, factor); from (10,20) to (30,20) gives change (20,0), and a linear tween
        // at factor 0.5 yields (20,20).
        mChange = to-from;
		mTweenFunction = tweenFunction;
		mDuration = duration;
		mElapsedTime = 0f;
	}

	public Vector2 Update(float deltaTime)
	{
		Vector2 newPosition = new Vector2();

		// Progress is read before elapsed time advances. The first Update therefore returns the
		// start value (the end value for a zero duration), and the end value comes only once
		// elapsed has reached duration.
		float factor = (duration <= 0f)?1f:mElapsedTime / duration;
		
		// Each component is floored to a whole number, so 12.7 becomes 12 and -0.5 becomes -1; the
		// 3D and 4D versions keep fractions.
		newPosition.x = Mathf.Floor(mTweenFunction(mFromPosition.x, mChange.x, factor));
    		newPosition.y = Mathf.Floor(mTweenFunction(mFromPosition.y, mChange.y, factor));
		
		// Clamping holds elapsed time at duration, so every later call keeps returning the end
		// value.
		mElapsedTime = Mathf.Clamp(mElapsedTime + deltaTime,0f,duration);
				
		return newPosition;
	}
}

public class Tweener3D : Tweener
{
    Vector3 mFromPosition;
    Vector3 mChange; 
	

	public Tweener3D()
	{
	}

	public void Tween(Vector3 from, Vector3 to, float duration, TweenInterpolation.TweenFunction tweenFunction)
	{
		mFromPosition = from;
        mChange = to-from;

        mTweenFunction = tweenFunction;
        mDuration = duration;
        mElapsedTime = 0f;
	}

	public Vector3 Update(float deltaTime)
	{
		Vector3 newPosition = new Vector3();

		// Any duration of 0.01 or less jumps straight to factor 1, the end value.
		float factor = (duration <= 0.01)?1f:mElapsedTime / duration;
		
		newPosition.x =  mTweenFunction(mFromPosition.x, mChange.x, factor);
		newPosition.y =  mTweenFunction(mFromPosition.y, mChange.y, factor);
		newPosition.z =  mTweenFunction(mFromPosition.z, mChange.z, factor);
		
		mElapsedTime = Mathf.Clamp(mElapsedTime + deltaTime,0f,duration);
				
		return newPosition;
	}
}

public class Tweener4D : Tweener
{
    Vector4 mFromPosition;
    Vector4 mChange; 
	

	public Tweener4D()
	{
	}

	public void Tween(Vector4 from, Vector4 to, float duration, TweenInterpolation.TweenFunction tweenFunction)
	{
		mFromPosition = from;
        mChange = to-from;
		mTweenFunction = tweenFunction;
		mDuration = duration;
		mElapsedTime = 0f;
	}

	public Vector4 Update(float deltaTime)
	{
		Vector4 newPosition = new Vector4();

		float factor = (duration <= 0f)?1f:mElapsedTime / duration;
		
		newPosition.x =  mTweenFunction(mFromPosition.x, mChange.x, factor);
		newPosition.y =  mTweenFunction(mFromPosition.y, mChange.y, factor);	
		newPosition.z =  mTweenFunction(mFromPosition.z, mChange.z, factor);	
		newPosition.w =  mTweenFunction(mFromPosition.w, mChange.w, factor);
		
		mElapsedTime = Mathf.Clamp(mElapsedTime + deltaTime,0f,duration);
				
		return newPosition;
	}
}
