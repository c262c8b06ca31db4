using System.Collections.Generic;

/// <summary>
/// Hands the notifications the server queues for the player (they come with each heartbeat
/// response) to the handlers registered for their type, while started: NotifyManager's, which
/// it registers as it starts, and any other.
/// </summary>
public class InboundNotificationService
{
	public static readonly InboundNotificationService Instance = new InboundNotificationService();

	private Dictionary<NotificationTypes, CallbackDelegate<Notification>> mHandlers = new Dictionary<NotificationTypes, CallbackDelegate<Notification>>();

	private bool mStarted;

	public void Register(NotificationTypes type, CallbackDelegate<Notification> handler)
	{
		CallbackDelegate<Notification> current;
		mHandlers.TryGetValue(type, out current);
		mHandlers[type] = current + handler;
	}

	public void UnRegister(NotificationTypes type, CallbackDelegate<Notification> handler)
	{
		CallbackDelegate<Notification> current;
		if (mHandlers.TryGetValue(type, out current))
		{
			current -= handler;
			if (current == null)
				mHandlers.Remove(type);
			else
				mHandlers[type] = current;
		}
	}

	public void Start()
	{
		if (mStarted) return;
		mStarted = true;
		NotifyManager.Instance.InitListener();
		HeartBeat.Instance.Subscribe(HeartBeatHandler);
	}

	public void Stop()
	{
		if (mStarted) NotifyManager.Instance.RemoveListener();
		mStarted = false;
		HeartBeat.Instance.UnSubscribe(HeartBeatHandler);
	}

	private void HeartBeatHandler(GSFHeartbeatSvc.GSFResponse response)
	{
		if (response.queueNotify == null) return;

		foreach (GSFPlayerNotify notify in response.queueNotify)
		{
			Dispatch(new Notification(notify));
		}
	}

	/// <summary>
	/// A type nobody registered for is logged. Each notification is also sent under its type's
	/// name, where the game's managers listen for it (TaskController, MissionController, ...).
	/// </summary>
	private void Dispatch(Notification notification)
	{
		CallbackDelegate<Notification> handler;
		if (mHandlers.TryGetValue(notification.notificationType, out handler))
			handler(notification);
		else
			Debugger.LogWarning("No handler for notification " + notification.notificationType);
		NotificationService<Notification>.Notify(notification.notificationType.ToString(), notification);
	}
}
