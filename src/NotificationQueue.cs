using System.Collections.Generic;

/// <summary>
/// Holds notifications back until the player is free to see them: each Update sends the oldest
/// queued one (as NotificationService&lt;Notification&gt; under its event name) unless the menu
/// now open is one of those its blocked set names; the ones behind it wait their turn.
/// </summary>
public class NotificationQueue
{
	/// <summary>
	/// Friend requests and messages wait while loading, in a game, or in a full-screen menu.
	/// </summary>
	public static HUDManager.MenuState blockedFriendsRequests =
		HUDManager.MenuState.LoadingScreen | HUDManager.MenuState.Minigame | HUDManager.MenuState.Microgame |
		HUDManager.MenuState.MultiPlayer | HUDManager.MenuState.RewardSequence | HUDManager.MenuState.RewardSequenceNew |
		HUDManager.MenuState.MultiplayerReward | HUDManager.MenuState.Logout | HUDManager.MenuState.ExitMessage;

	/// <summary>
	/// Missions, awards and achievements also wait while another window of the game is open.
	/// </summary>
	public static HUDManager.MenuState blockedOtherRequests = blockedFriendsRequests |
		HUDManager.MenuState.DressZing | HUDManager.MenuState.Task | HUDManager.MenuState.TaskDescription |
		HUDManager.MenuState.MissionDetails | HUDManager.MenuState.WorldShop | HUDManager.MenuState.NPCShop |
		HUDManager.MenuState.HomeShop | HUDManager.MenuState.Journal | HUDManager.MenuState.Trading |
		HUDManager.MenuState.WheelGame | HUDManager.MenuState.Fishing | HUDManager.MenuState.FishingReward |
		HUDManager.MenuState.SteamStore;

	private struct Entry
	{
		public string eventName;
		public Notification notification;
		public HUDManager.MenuState blocked;
	}

	public static readonly NotificationQueue Instance = new NotificationQueue();

	private Queue<Entry> mQueue = new Queue<Entry>();

	public void AddNotification(string eventName, Notification notification, HUDManager.MenuState blocked)
	{
		Entry entry;
		entry.eventName = eventName;
		entry.notification = notification;
		entry.blocked = blocked;
		mQueue.Enqueue(entry);
	}

	public void Update()
	{
		if (mQueue.Count == 0) return;

		Entry next = mQueue.Peek();
		if ((HUDManager.Instance.GetCurrentMenu() & next.blocked) != 0)
			return;

		mQueue.Dequeue();
		NotificationService<Notification>.Notify(next.eventName, next.notification);
	}
}
