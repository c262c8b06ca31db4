using UnityEngine;

/// <summary>
/// A timer on a GameObject (Get makes one of a given name): once initialized it calls back, or sends
/// a message to its object, after the given number of seconds, once or repeatedly, until disabled.
/// </summary>
public class TimerMessage : MonoBehaviour
{
	public delegate void TimeExpired();

	private TimeExpired mCallback;

	private float mInterval;

	private float mNextTime;

	// Calls left; 0 or less repeats until Disable
	private int mTimesLeft;

	private bool mRunning;

	/// <summary>
	/// The timer of that name, made on first use.
	/// </summary>
	public static TimerMessage Get(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go == null)
			go = new GameObject(name);

		TimerMessage timer = go.GetComponent<TimerMessage>();
		if (timer == null)
			timer = go.AddComponent<TimerMessage>();
		return timer;
	}

	/// <summary>
	/// Calls back once, after the given seconds.
	/// </summary>
	public void Initialize(TimeExpired callback, float seconds)
	{
		Initialize(callback, seconds, 1);
	}

	/// <summary>
	/// Sends the message (calls the method of that name on this object's scripts) once, after the
	/// given seconds.
	/// </summary>
	public void Initialize(string message, float seconds)
	{
		Initialize(delegate { gameObject.SendMessage(message); }, seconds, 1);
	}

	/// <summary>
	/// Calls back every given seconds, the given number of times (0 or less: until Disable).
	/// </summary>
	public void Initialize(TimeExpired callback, float seconds, int times)
	{
		mCallback = callback;
		mInterval = seconds;
		mTimesLeft = times;
		mNextTime = UnityEngine.Time.time + seconds;
		mRunning = true;
	}

	public void Disable()
	{
		mRunning = false;
		mCallback = null;
	}

	void Update()
	{
		if (!mRunning || UnityEngine.Time.time < mNextTime)
			return;

		TimeExpired callback = mCallback;
		if (mTimesLeft == 1)
			mRunning = false;
		else
		{
			if (mTimesLeft > 1) mTimesLeft--;
			mNextTime += mInterval;
		}

		if (callback != null)
			callback();
	}
}
