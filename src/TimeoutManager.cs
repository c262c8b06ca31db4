using UnityEngine;

/// <summary>
/// Measures how long the player has given no input since Initialize, and logs the player out once
/// that passes GameConfig's timeoutLength plus its logoutDelay.
/// </summary>
public class TimeoutManager
{
	public static readonly TimeoutManager Instance = new TimeoutManager();

	private float mLastActivity;

	private Vector3 mLastMousePosition;

	private bool mRunning;

	/// <summary>
	/// Seconds since the last input.
	/// </summary>
	public float InactivityTime
	{
		get { return mRunning ? Time.time - mLastActivity : 0f; }
	}

	public void Initialize()
	{
		mLastActivity = Time.time;
		mLastMousePosition = Input.mousePosition;
		NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
		NotificationService<float>.AddListener("FrameUpdate", FrameUpdate);
		mRunning = true;
	}

	/// <summary>
	/// Stops watching; the inactivity time stays readable until the next Initialize, so the
	/// logout that follows a timeout can tell why it happened.
	/// </summary>
	public void CleanUp()
	{
		NotificationService<float>.RemoveListener("FrameUpdate", FrameUpdate);
	}

	private void FrameUpdate(float deltaTime)
	{
		Vector3 mouse = Input.mousePosition;
		if (mouse != mLastMousePosition || !string.IsNullOrEmpty(Input.inputString)
			|| Input.GetMouseButton(0) || Input.GetMouseButton(1)
			|| Input.GetAxis("Horizontal") != 0f || Input.GetAxis("Vertical") != 0f)
		{
			mLastActivity = Time.time;
			mLastMousePosition = mouse;
		}
		else if (InactivityTime > GameConfig.Instance.timeoutLength + GameConfig.Instance.logoutDelay && !ClientManager.Instance.IsLoggingOut)
		{
			Debugger.Log("Logged out after " + (int)InactivityTime + " s without input");
			ClientManager.Instance.Logout();
		}
	}
}
