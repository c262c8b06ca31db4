/// <summary>
/// Message numbers of the mission calls, named after their service classes.
/// </summary>
public static class GSFMessages
{
	public const int GSFGetPlayerMissionDetailSvc = GSFUserMessageTypes.GET_PLAYER_MISSION_DETAIL;
	public const int GSFGetPlayerMissionsSvc = GSFUserMessageTypes.GET_PLAYER_MISSIONS;
}
