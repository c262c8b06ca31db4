/// <summary>
/// Message numbers named after their service classes.
/// </summary>
public static class ServiceEventHandler
{
	public const int GSFGetOtherPlayerDetailsListSvc = GSFUserMessageTypes.GET_OTHER_PLAYER_DETAILS_LIST;
}
