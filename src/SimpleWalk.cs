/*
 * Moves this object through pathPoints one leg at a time. Each leg is lerped from where it began
 * to the next point over that leg's pathTimes seconds of wall-clock time, and callback runs after
 * the last leg.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SimpleWalk : MonoBehaviour
{
	public delegate void OnWalkFinished();

	public OnWalkFinished 		callback;
	public List<Transform> 		pathPoints = new List<Transform>();
	public List<float> 			pathTimes = new List<float>();
	public bool 				started = false;
	public int 					mWalkIndex = -1;
	private Vector3 			mCurrentStartPoint;
	private Vector3 			mCurrentEndPoint;
	private DateTime 			mCurrentStartTime;
	public float 				mCurrentProgress;
	private bool				mPaused = false;
	private DateTime 			mPauseTime = DateTime.MinValue;
	private TimeSpan 			mPauseOffset = TimeSpan.Zero;
	public TimeSpan 			currentTime = TimeSpan.Zero;

	public float GetTotalWalkTime()
	{
		float totalTime = 0.0f;
		foreach (float f in pathTimes)
		{
			totalTime += f;
		}
		
		return totalTime;
	}
        
	public float GetCurrentProgress()
	{
		return mCurrentProgress;
	}
	
	public void PauseWalk()
	{
		if (mPaused)
			return;
		mPauseTime = DateTime.Now;
		mPaused = true;
	}
	
	public void ResumeWalk()
	{
		if (!mPaused)
			return;
		mPauseOffset += DateTime.Now - mPauseTime;
		mPauseTime = DateTime.MinValue;
		mPaused = false;
	}

	/// <summary>
	/// Backdates the current leg's start; one millisecond is 10000 DateTime ticks.
	/// </summary>
	public void OverrideStartTime(long miliseconds)
	{
		mCurrentStartTime = new DateTime(DateTime.Now.Ticks - miliseconds * 10000);
	}

	private void Awake()
	{
		if (pathPoints.Count != pathTimes.Count)
		{
			Debugger.LogError("Walk path is not configured properly.");
			return;
		}
	}

	private void Update()
	{
		// A pause stops movement. Its length is later subtracted through mPauseOffset, which
		// StartNext resets for each leg.
		if (!started || mPauseTime != DateTime.MinValue)
			return;

		if (mWalkIndex == -1)
		{
			StartNext ();
		}
		currentTime = DateTime.Now - mCurrentStartTime - mPauseOffset;
		// Progress is elapsed seconds divided by the leg time, so 1 second into a 2-second leg
		// gives 0.5. Lerp clamps values above 1.
		mCurrentProgress = (float) (DateTime.Now - mCurrentStartTime - mPauseOffset).TotalSeconds / pathTimes[mWalkIndex];
		transform.position = Vector3.Lerp (mCurrentStartPoint, mCurrentEndPoint, mCurrentProgress);
		
		if (mCurrentProgress >= 1.0f)
		{
			StartNext();
		}
	}

	private void StartNext()
	{
		mWalkIndex++;
		// Index -1 means not started; passing the last point stops the walk.
		if (mWalkIndex == pathPoints.Count)
		{
			started = false;
			if (callback != null)
				callback();
			return;
		}
		
		mPauseOffset = TimeSpan.Zero;
		mPauseTime = DateTime.MinValue;
		mCurrentStartPoint = transform.position;
		mCurrentEndPoint = pathPoints[mWalkIndex].position;
		mCurrentStartTime = DateTime.Now;
	}
}
