/*
 * Runs a one-shot callback once smoothed frame time summed in OnUpdate passes three seconds.
 * Calling SetTimer again replaces the callback and restarts the count.
 */
using UnityEngine;

class USCarUITimer : UIScript {

	public delegate void TimerCallback();

	public TimerCallback timerCallback;

	bool startTimer;

	float mDeltaTime;

	float mMaxTime = 3;

	public void SetTimer(TimerCallback callback)
	{
		timerCallback = callback;

		mDeltaTime = 0;

		startTimer = true;
	}

	public override void OnUpdate(bool dimensionsChanged)
	{
		base.OnUpdate(dimensionsChanged);

		if(startTimer)
		{
			mDeltaTime += Time.smoothDeltaTime;

			if(mDeltaTime > mMaxTime)
			{
				mDeltaTime = 0;

				startTimer = false;

				timerCallback();
			}
		}
	}
}
