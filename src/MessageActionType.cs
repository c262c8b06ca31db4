/// <summary>
/// Friend request actions FriendManager sends, as the action values of GSFManageFriendRequestSvc.
/// </summary>
public enum MessageActionType
{
	send = GSFManageFriendRequestSvc.SEND_REQUEST,
	accept = GSFManageFriendRequestSvc.ACCEPT_REQUEST,
	reject = GSFManageFriendRequestSvc.DECLINE_REQUEST
}
