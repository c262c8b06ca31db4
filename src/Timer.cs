using System;

/// <summary>
/// Real-time stopwatch with an optional duration, in seconds: it runs from construction (or from
/// Arm), optionally starting from a given elapsed time, and is Elapsed once its duration has
/// passed. ToString gives the time left as m:ss.
/// </summary>
public class Timer
{
	private DateTime mStart;

	private float mStartOffset;

	private float mTotalTime;

	public Timer() : this(0, 0)
	{
	}

	public Timer(int durationMs) : this(0, durationMs)
	{
	}

	/// <summary>
	/// Starts as if startMs had already passed.
	/// </summary>
	public Timer(int startMs, int durationMs) : this(startMs, durationMs, DateTime.Now)
	{
	}

	/// <summary>
	/// startMs is the elapsed time as it was at readingTime (a value synchronised from the server);
	/// the time since then counts too.
	/// </summary>
	public Timer(int startMs, int durationMs, DateTime readingTime)
	{
		mTotalTime = durationMs / 1000f;
		mStartOffset = startMs / 1000f;
		mStart = readingTime;
	}

	/// <summary>
	/// Starts counting from now, from the start time given to the constructor.
	/// </summary>
	public void Arm()
	{
		mStart = DateTime.Now;
	}

	/// <summary>
	/// Seconds elapsed.
	/// </summary>
	public float Time
	{
		get { return mStartOffset + (float)(DateTime.Now - mStart).TotalSeconds; }
	}

	public int TimeMills
	{
		get { return (int)(Time * 1000f); }
	}

	public float TotalTime
	{
		get { return mTotalTime; }
	}

	public float TimeLeft
	{
		get { return Math.Max(0f, mTotalTime - Time); }
	}

	public bool Elapsed
	{
		get { return Time >= mTotalTime; }
	}

	public override string ToString()
	{
		int seconds = (int)Math.Ceiling(TimeLeft);
		return (seconds / 60) + ":" + (seconds % 60).ToString("00");
	}
}
