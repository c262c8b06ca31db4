/*
 * Sends a periodic heartbeat with the player's position, run percent and inactivity, and passes
 * each typed response to every subscriber through one multicast delegate. Update has to be called
 * repeatedly. It does nothing while inactive or until heartbeatFrequency seconds have passed since
 * the last beat. Errors are only logged, and subscribers are not told of them.
 */
using System;
using UnityEngine;

/// <summary>
/// While active, sends GSFHeartbeatSvc every GameConfig.heartbeatFrequency seconds with the
/// player's position, run speed and inactivity time, and hands each response to its subscribers.
/// </summary>
public class HeartBeat
{
	public static readonly HeartBeat Instance = new HeartBeat();

	private bool mActive;

	private float mLastBeat;

	private CallbackDelegate<GSFHeartbeatSvc.GSFResponse> mSubscribers;

	/// <summary>
	/// Switching on starts the interval from now.
	/// </summary>
	public bool active
	{
		get { return mActive; }
		set
		{
			if (value && !mActive)
				mLastBeat = Time.time;
			mActive = value;
		}
	}

	public void Subscribe(CallbackDelegate<GSFHeartbeatSvc.GSFResponse> handler)
	{
		// Removing the handler first keeps it from being added twice, so a handler subscribed
		// again is still called only once per response.
		mSubscribers -= handler;
		mSubscribers += handler;
	}

	public void UnSubscribe(CallbackDelegate<GSFHeartbeatSvc.GSFResponse> handler)
	{
		mSubscribers -= handler;
	}

	public void Update()
	{
		if (!mActive || Time.time - mLastBeat < GameConfig.Instance.heartbeatFrequency)
			return;

		// The interval restarts when the request is sent, not when it is answered. With a
		// frequency of 5 and a beat at 10.2 s, the next beat goes at the first Update at or after
		// 15.2 s.
		mLastBeat = Time.time;

		Vector3 position = Vector3.zero;
		float runPercent = 0f;
		// Without a player controller, a zero position and a run percent of 0 are sent.
		if (PlayerController.Instance != null)
		{
			position = PlayerController.Instance.position;
			runPercent = PlayerController.Instance.RunPercent;
		}
		long inactivity = (long)TimeoutManager.Instance.InactivityTime;

		ClientManager.Instance.UserServiceCall(GSFUserMessageTypes.HEARTBEAT,
			new GSFHeartbeatSvc.GSFRequest(runPercent, position.x, position.y, position.z, inactivity),
			HeartBeatResponseHandler, HeartBeatErrorHandler);
	}

	private void HeartBeatResponseHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		GSFHeartbeatSvc.GSFResponse body = response.Body as GSFHeartbeatSvc.GSFResponse;
		if (body != null && mSubscribers != null)
			mSubscribers(body);
	}

	private void HeartBeatErrorHandler(GSFSession session, GSFErrorMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogWarning("Heartbeat failed");
	}
}
