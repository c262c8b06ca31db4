using UnityEngine;

/// <summary>
/// Measures the frame rate every half second and shows it in its label.
/// </summary>

public class USFPS : UIScript
{
	const float cInterval = 0.5f;

	// Frames per second over the last interval
	public int current = 0;

	int mFrames = 0;
	float mStart = -1f;

	public override void OnUpdate(bool dimensionsChanged)
	{
		if (mStart < 0f) mStart = Time.realtimeSinceStartup;

		++mFrames;
		float elapsed = Time.realtimeSinceStartup - mStart;

		if (elapsed >= cInterval)
		{
			current = Mathf.RoundToInt(mFrames / elapsed);
			mFrames = 0;
			mStart = Time.realtimeSinceStartup;

			UILabel label = owner as UILabel;
			if (label != null) label.text = "FPS: " + current;
		}
	}
}
