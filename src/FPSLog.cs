using UnityEngine;

/// <summary>
/// Logs the frame rate, averaged over each few seconds, while it is on.
/// </summary>
public class FPSLog : MonoBehaviour
{
	private const float cInterval = 5f;

	private float mStart;

	private int mFrames;

	void OnEnable()
	{
		mStart = Time.realtimeSinceStartup;
		mFrames = 0;
	}

	void Update()
	{
		mFrames++;
		float elapsed = Time.realtimeSinceStartup - mStart;
		if (elapsed >= cInterval)
		{
			Debugger.Log("FPS: " + (mFrames / elapsed).ToString("0.0"));
			mStart = Time.realtimeSinceStartup;
			mFrames = 0;
		}
	}
}
