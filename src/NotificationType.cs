/// <summary>
/// Notification types of the look-for-group flow of multiplayer quests, as the client raises them
/// itself when the server's answer shows the group already started or ready.
/// </summary>
public enum NotificationType
{
	LFQStartNotify = NotificationTypes.QuestStarted,
	LFQStartReady = NotificationTypes.MinPlayersToStartReached
}
