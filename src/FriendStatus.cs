/// <summary>
/// A friend's online status as the friend lists compare it with GSFPlayerFriend.friendStatus; the
/// value is the server's online status value (GSFOnlineStatus.GSFValue).
/// </summary>
public enum FriendStatus
{
	Online = GSFOnlineStatus.GSFValue.ONLINE
}
