/// <summary>
/// Message numbers of the intro and registration calls, named after their service classes.
/// </summary>
public static class GSFSvcKind
{
	public const int CheckUserNameAvailabilitySvc = GSFUserMessageTypes.CHECK_USERNAME;
	public const int GetRandomNamesSvc = GSFUserMessageTypes.GET_RANDOM_NAMES;
	public const int GetSiteFrameSvc = GSFUserMessageTypes.GET_SITE_FRAME;
	public const int HeartbeatSvc = GSFUserMessageTypes.HEARTBEAT;
	public const int RegisterAvatarForRegistrationSvc = GSFUserMessageTypes.REGISTER_AVATAR_FOR_REGISTRATION;
	public const int RegisterPlayerSvc = GSFUserMessageTypes.REGISTER_PLAYER;
	public const int UpdatePlayerNameSvc = GSFUserMessageTypes.UPDATE_PLAYER_NAME;
	public const int ValidateNameSvc = GSFUserMessageTypes.VALIDATE_NAME;
}
