using UnityEngine;

/// <summary>
/// Calls back with a parameter once a delay has passed after StartClock.
/// </summary>
public class DelayedCallback : MonoBehaviour
{
	public delegate void Callback(object param);

	private Callback mCallback;

	private object mParam;

	private float mDelay;

	private float mFireTime = -1f;

	public void Set(Callback callback, object param, float delay)
	{
		mCallback = callback;
		mParam = param;
		mDelay = delay;
	}

	public void StartClock()
	{
		mFireTime = Time.time + mDelay;
	}

	void Update()
	{
		if (mFireTime < 0f || Time.time < mFireTime)
			return;

		mFireTime = -1f;
		if (mCallback != null)
			mCallback(mParam);
	}
}
