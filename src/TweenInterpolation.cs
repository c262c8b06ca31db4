using UnityEngine;


public class TweenInterpolation
{
	/// <summary>
	/// Every easing function takes a start value, the total change (target minus start) and a
	/// progress factor. It returns start plus an eased share of change, so factor 0 gives from and
	/// factor 1 gives from + change for each curve here.
	/// </summary>
	public delegate float TweenFunction(float v0, float v1, float factor);

	public enum TweenType
	{
		Linear,
		SinusoidalEaseIn,
		SinusoidalEaseOut,
		SinusoidalEaseInOut,
		QuinticEaseIn,
		QuinticEaseOut,
		QuinticEaseInOut,
		QuarticEaseIn,
		QuarticEaseOut,
		QuarticEaseInOut,
		QuadraticEaseIn,
		QuadraticEaseOut,
		QuadraticEaseInOut,
		ExponentialEaseIn,
		ExponentialEaseOut,
		ExponentialEaseInOut,
		ElasticEaseIn,
		ElasticEaseOut,
		ElasticEaseInOut,
		CubicEaseIn,
		CubicEaseOut,
		CubicEaseInOut,
		CircularEaseIn,
		CircularEaseOut,
		CircularEaseInOut,
		BounceEaseIn,
		BounceEaseOut,
		BounceEaseInOut,
		BackEaseIn,
		BackEaseOut,
		BackEaseInOut,
		ParseCircleDiameterClockwise
	}

	public TweenInterpolation ()
	{
	}

	/// <summary>
	/// Any value without its own case falls to the default and gets Linear. That includes
	/// ParseCircleDiameterClockwise, so a new TweenType needs a case here or it tweens linearly.
	/// </summary>
	public static TweenFunction GetFunctionByType(TweenType type)
	{
		switch(type)
		{
		case TweenType.Linear:
			return Linear;
		case TweenType.SinusoidalEaseIn:
			return SinusoidalEaseIn;
		case TweenType.SinusoidalEaseOut:
			return SinusoidalEaseOut;
		case TweenType.SinusoidalEaseInOut:
			return SinusoidalEaseInOut;
		case TweenType.QuinticEaseIn:
			return QuinticEaseIn;
		case TweenType.QuinticEaseOut:
			return QuinticEaseOut;
		case TweenType.QuinticEaseInOut:
			return QuinticEaseInOut;
		case TweenType.QuarticEaseIn:
			return QuarticEaseIn;
		case TweenType.QuarticEaseOut:
			return QuarticEaseOut;
		case TweenType.QuarticEaseInOut:
			return QuarticEaseInOut;
		case TweenType.QuadraticEaseIn:
			return QuadraticEaseIn;
		case TweenType.QuadraticEaseOut:
			return QuadraticEaseOut;
		case TweenType.QuadraticEaseInOut:
			return QuadraticEaseInOut;
		case TweenType.ExponentialEaseIn:
			return ExponentialEaseIn;
		case TweenType.ExponentialEaseOut:
			return ExponentialEaseOut;
		case TweenType.ExponentialEaseInOut:
			return ExponentialEaseInOut;
		case TweenType.ElasticEaseIn:
			return ElasticEaseIn;
		case TweenType.ElasticEaseOut:
			return ElasticEaseOut;
		case TweenType.ElasticEaseInOut:
			return ElasticEaseInOut;
		case TweenType.CubicEaseIn:
			return CubicCubicEaseIn;
		case TweenType.CubicEaseOut:
			return CubicEaseOut;
		case TweenType.CubicEaseInOut:
			return CubicEaseInOut;
		case TweenType.CircularEaseIn:
			return CircularEaseIn;
		case TweenType.CircularEaseOut:
			return CircularEaseOut;
		case TweenType.CircularEaseInOut:
			return CircularEaseInOut;
		case TweenType.BounceEaseIn:
			return BounceEaseIn;
		case TweenType.BounceEaseOut:
			return BounceEaseOut;
		case TweenType.BounceEaseInOut:
			return BounceEaseInOut;
		case TweenType.BackEaseIn:
			return BackEaseIn;
		case TweenType.BackEaseOut:
			return BackEaseOut;
		case TweenType.BackEaseInOut:
			return BackEaseInOut;
		default:
			return Linear;
		}
	}

	
	/**
	 * Easing equation function for a simple linear tweening, with no easing.
	 * 
	 * @return				The correct value.
	 */
	
	public static float Linear(float from, float change, float factor)
	{
		// Example: from 10, change 30, factor 0.5 gives 25.
		return change * factor + from;
	}
 
	
	// SINUSOIDAL EASING: sin(t)
	
	
	public static float SinusoidalEaseIn (float from, float change, float factor)
	{	
		// Cosine is 1 at factor 0, so the result starts at from. At factor 1 cosine is 0 and the
		// result is from + change.
		return -change * Mathf.Cos(factor * (Mathf.PI*0.5f)) + change + from;
	}
		
	/**
	 * Easing equation function for a sinusoidal (sin(t)) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float SinusoidalEaseOut(float from, float change, float factor)
	{	
		return change * Mathf.Sin(factor * (Mathf.PI*0.5f)) + from;
	}
	


	/**
	 * Easing equation function for a sinusoidal (sin(t)) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float SinusoidalEaseInOut(float from, float change, float factor)
	{	
		// Example: at factor 0.5, cos(pi/2) is 0, so the result is from + change/2.
		return -change*0.5f * (Mathf.Cos(Mathf.PI*factor) - 1) + from;
	}
	
	
	
	// QUINTIC EASING: t^5
	
		/**
	 * Easing equation function for a quintic (t^5) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float QuinticEaseIn(float from, float change, float factor)
	{
		return change * Mathf.Pow(factor, 5) + from;
	}

	/**
	 * Easing equation function for a quintic (t^5) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float QuinticEaseOut(float from, float change, float factor)
	{
		return change * (Mathf.Pow(factor - 1, 5) + 1) + from;
	}
	
	/**
	 * Easing equation function for a quintic (t^5) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float QuinticEaseInOut(float from, float change, float factor)
	{
		// Doubling maps the first half to 0..1 and the second half to 1..2. The second branch
		// shifts to -1..0, so both halves meet at from + change/2 at factor 0.5.
		if ((factor *= 2) < 1)
			return change * 0.5f * Mathf.Pow(factor, 5) + from;
		else
			return change * 0.5f * (Mathf.Pow(factor - 2, 5) + 2) + from;
	}
	
	
	
	// QUARTIC EASING: t^4
	
		/**
	 * Easing equation function for a quartic (t^4) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float QuarticEaseIn(float from, float change, float factor)
	{
		return change * Mathf.Pow(factor, 4) + from;
	}

	/**
	 * Easing equation function for a quartic (t^4) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float QuarticEaseOut(float from, float change, float factor)
	{
		// (factor - 1)^4 is 1 at factor 0 and 0 at factor 1, so the bracket runs -1..0 and the
		// result runs from..from + change.
		return -change * (Mathf.Pow(factor - 1, 4) - 1) + from;
	}
	
	/**
	 * Easing equation function for a quartic (t^4) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float QuarticEaseInOut(float from, float change, float factor)
	{
		if ((factor *= 2) < 1)
			return change * 0.5f * Mathf.Pow(factor, 4) + from;
		else
			return -change * 0.5f * (Mathf.Pow(factor - 2, 4) - 2) + from;
	}
	
	
	
	// QUADRATIC EASING: t^2
	
		/**
	 * Easing equation function for a quadratic (t^2) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float QuadraticEaseIn (float from, float change, float factor)
	{
		return change * factor * factor + from;
	}

	/**
	 * Easing equation function for a quadratic (t^2) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float QuadraticEaseOut(float from, float change, float factor)
	{
		return -change * factor * (factor - 2) + from;
	}
	
	/**
	 * Easing equation function for a quadratic (t^2) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float QuadraticEaseInOut(float from, float change, float factor)
	{
		// The prefix decrement runs before the product, so the second branch evaluates (t-1)(t-3)
		// with t in 1..2. At t = 2 the bracket is -2, which gives exactly change.
		if ((factor *= 2) < 1)
			return change * 0.5f * factor * factor + from;
		else
			return -change * 0.5f * ((--factor) * (factor - 2) - 1) + from;
	}



	// EXPONENTIAL EASING: 2^t
	
		/**
	 * Easing equation function for an exponential (2^t) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float ExponentialEaseIn(float from, float change, float factor)
	{
		// 2^(10(t-1)) is about 0.001 at t = 0, not 0, so the explicit check makes factor 0 return
		// exactly from.
		return factor == 0 ? from : change * Mathf.Pow(2, 10 * (factor - 1)) + from;
	}
	
	/**
	 * Easing equation function for an exponential (2^t) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float ExponentialEaseOut(float from, float change, float factor)
	{
		// 1 - 2^-10 is not exactly 1, so factor 1 is pinned to return exactly from + change.
		return factor == 1 ? from + change : change * (-Mathf.Pow(2, -10 * factor) + 1) + from;
	}
	
	/**
	 * Easing equation function for an exponential (2^t) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float ExponentialEaseInOut(float from, float change, float factor)
	{
		// Both ends are pinned exactly. The later branches double factor, and --factor in the last
		// branch shifts it to 0..1.
		if (factor == 0)
			return from;
		else if (factor == 1)
			return from + change;
		else if ((factor *= 2) < 1)
			return change * 0.5f * Mathf.Pow(2, 10 * (factor - 1)) + from;
		else
			return change * 0.5f * (-Mathf.Pow(2, -10 * --factor) + 2) + from;
	}
	
	
	
	// ELASTIC EASING: exponentially decaying sine wave
	
		/**
	 * Easing equation function for an elastic (exponentially decaying sine wave) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float ElasticEaseIn(float from, float change, float factor)
	{
		if (factor == 0)
			return from;
		else if (factor == 1)
			return from + change;
		
		// p is the oscillation period in progress units. s = p/4 sets the sine to -1 where the
		// decremented factor is 0, so the curve arrives at from + change.
		float p = 0.3f;
		float s = p * 0.25f;
		// --factor makes factor run -1..0, so the exponential weight grows from about 0.001 to 1.
		return -(change * Mathf.Pow(2, 10 * (--factor)) * Mathf.Sin((factor - s) * (2 * Mathf.PI) / p)) + from;
	}

	/**
	 * Easing equation function for an elastic (exponentially decaying sine wave) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float ElasticEaseOut(float from, float change, float factor)
	{
		if (factor == 0)
			return from;
		else if (factor == 1)
			return from + change;
		
		float p = 0.3f;
		float s = p * 0.25f;
		
		// The weight 2^(-10t) decays, so the oscillation around from + change dies out toward the
		// end.
		return change * Mathf.Pow(2, -10 * factor) * Mathf.Sin((factor - s) * (2 * Mathf.PI) / p) + change + from;
	}
	
	/**
	 * Easing equation function for an elastic (exponentially decaying sine wave) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float ElasticEaseInOut(float from, float change, float factor)
	{
		if (factor == 0) 
			return from;
		
		// factor stays doubled for the branches below. Progress 1 returns the target exactly.
		if ((factor *= 2) == 2) 
			return from + change;
		
		// The period is 1.5 times the single-sided curves' period.
		float p = 0.3f * 1.5f;
		float s = p * 0.25f;
		

		if (factor < 1) 
			return -0.5f * (change * Mathf.Pow(2, 10 * (--factor)) * Mathf.Sin((factor - s) * (2 * Mathf.PI) / p)) + from;
		return change * Mathf.Pow(2, -10 * (--factor)) * Mathf.Sin((factor - s) * (2 * Mathf.PI) / p) * 0.5f + change + from;
	}
 
 


// CUBIC EASING: t^3
//	linear: t
//	quadratic: t^2
//	cubic: t^3

	/**
	 * Easing equation function for a cubic (t^3) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float CubicCubicEaseIn(float from, float change, float factor)
	{
		// Example: change 8, factor 0.5 gives from + 1.
		return change * Mathf.Pow(factor, 3f) + from;
	}

	/**
	 * Easing equation function for a cubic (t^3) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float CubicEaseOut(float from, float change, float factor)
	{
		return change * (Mathf.Pow(factor - 1, 3) + 1) + from;
	}
	
	/**
	 * Easing equation function for a cubic (t^3) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float CubicEaseInOut(float from, float change, float factor)
	{
		if ((factor *= 2) < 1)
			return change * 0.5f * Mathf.Pow(factor, 3) + from;
		else
			return change * 0.5f * (Mathf.Pow(factor - 2, 3) + 2) + from;
	}




	// CIRCULAR EASING: sqrt(1-t^2)
	
	/**
	 * Easing equation function for a circular (sqrt(1-t^2)) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float CircularEaseIn(float from, float change, float factor)
	{
		// Factors outside 0..1 make the square-root argument negative, which yields NaN.
		return -change * (Mathf.Sqrt(1 - factor * factor) - 1) + from;
	}
	
	/**
	 * Easing equation function for a circular (sqrt(1-t^2)) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float CircularEaseOut(float from, float change, float factor)
	{
		// --factor runs before the multiply, so this is sqrt(1 - (t-1)^2).
		return change * Mathf.Sqrt(1 - (--factor) * factor) + from;
	}
	
	/**
	 * Easing equation function for a circular (sqrt(1-t^2)) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float CircularEaseInOut(float from, float change, float factor)
	{
		// In the second branch, factor -= 2 shifts the doubled factor to -1..0 before squaring.
		if ((factor *= 2) < 1)
			return -change * 0.5f * (Mathf.Sqrt(1 - factor * factor) - 1) + from;
		else
			return change * 0.5f * (Mathf.Sqrt(1 - (factor -= 2) * factor) + 1) + from;
	}




	// BOUNCING EASING: exponentially decaying parabolic bounce

	  /**
	 * Easing equation function for a bounce (exponentially decaying parabolic bounce) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float BounceEaseOut(float from, float change, float factor)
	{
		// There are four parabolic segments, split at 1/2.75, 2/2.75 and 2.5/2.75. 7.5625 is
		// 2.75^2, so the first segment reaches full change at t = 1/2.75 (about 0.364). Later
		// segments dip and return to 1, with lowest points of .75, .9375 and .984375.
		if (factor < (1 / 2.75))
		{
			return change * (7.5625f * factor * factor) + from;
		}
		else if (factor < (2 / 2.75))
		{
			return change * (7.5625f * (factor -= (1.5f / 2.75f)) * factor + .75f) + from;
		}
		else if (factor < (2.5 / 2.75))
		{ 
			return change * (7.5625f * (factor -= (2.25f / 2.75f)) * factor + .9375f) + from;
		}
		else
		{
			return change * (7.5625f * (factor -= (2.625f / 2.75f)) * factor + .984375f) + from;
		}
	
	}
	
	/**
	 * Easing equation function for a bounce (exponentially decaying parabolic bounce) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float BounceEaseIn(float from, float change, float factor)
	{
		// This mirrors BounceEaseOut in time and value: factor 0 evaluates the out curve at 1,
		// giving from.
		return change - BounceEaseOut(0, change, 1 - factor) + from;
	}
	
	/**
	 * Easing equation function for a bounce (exponentially decaying parabolic bounce) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float BounceEaseInOut(float from, float change, float factor)
	{
		// Each half is scaled by 0.5, and the second half is offset by change/2 so the halves meet
		// at factor 0.5.
		if (factor < 0.5f) 
			return BounceEaseIn(0, change, factor * 2) * 0.5f + from;
		else
			return BounceEaseOut(0, change, factor * 2 -1) * 0.5f + change * 0.5f + from;
	}



	
	// BACK EASING: overshooting cubic easing: (s+1)*t^3 - s*t^2
	
	
		/**
	 * Easing equation function for a back (overshooting 
	 * cubic easing: (s+1)*t^3 - s*t^2) easing in: 
	 * accelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float BackEaseIn(float from, float change, float factor)
	{
		// 1.70158 is the overshoot s and 2.70158 is s + 1. The value first dips below from: at
		// factor 0.5 it is about from - 0.0877 * change.
		return change * factor * factor * (2.70158f * factor - 1.70158f) + from; 
	}

	/**
	 * Easing equation function for a back (overshooting 
	 * cubic easing: (s+1)*t^3 - s*t^2) easing out: 
	 * decelerating from zero velocity.
	 * 
	 * @return		The correct value.
	 */
	public static float BackEaseOut(float from, float change, float factor)
	{
		// After the decrement, factor runs -1..0. The value overshoots past from + change before
		// settling on it at factor 1.
		return change * ((--factor) * factor * (2.70158f * factor + 1.70158f) + 1) + from;
	}
	
	/**
	 * Easing equation function for a back (overshooting 
	 * cubic easing: (s+1)*t^3 - s*t^2) easing in/out: 
	 * acceleration until halfway, then deceleration.
	 * 
	 * @return		The correct value.
	 */
	public static float BackEaseInOut(float from, float change, float factor)
	{
		// s is local, so the 1.525 scaling in either branch applies exactly once per call.
		float s = 1.70158f;
		if ((factor *= 2) < 1)
		{
			return change * 0.5f * (factor* factor * (((s *= (1.525f)) + 1) * factor - s)) + from;	
		}
		return change*0.5f * ((factor -= 2) * factor * (((s *= (1.525f)) + 1) * factor + s) + 2) + from;
	}
}
