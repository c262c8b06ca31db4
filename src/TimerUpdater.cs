using UnityEngine;

/// <summary>
/// Counts a number of seconds down to "0" on an effect, showing it on the effect's TextMesh if it
/// has one.
/// </summary>
public class TimerUpdater : MonoBehaviour
{
	/// <summary>
	/// Seconds left, as shown.
	/// </summary>
	public string timeLeft = "0";

	private float mNextTick = -1f;

	public void UpdateTime(int seconds)
	{
		timeLeft = seconds.ToString();
		mNextTick = Time.time + 1f;
		Show();
	}

	void Update()
	{
		if (mNextTick < 0f)
		{
			// The count set from outside starts now
			mNextTick = Time.time + 1f;
			Show();
			return;
		}

		int seconds;
		if (Time.time < mNextTick || !int.TryParse(timeLeft, out seconds) || seconds <= 0)
			return;

		mNextTick = Time.time + 1f;
		timeLeft = (seconds - 1).ToString();
		Show();
	}

	private void Show()
	{
		TextMesh text = GetComponent<TextMesh>();
		if (text != null)
			text.text = timeLeft;
	}
}
