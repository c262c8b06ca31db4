/// <summary>
/// Message numbers of the journal calls.
/// </summary>
public static class ServiceEvent
{
	/// <summary>
	/// Each constant copies the GSFUserMessageTypes value of the same name, and because they are
	/// const ints they can also be used as switch case labels.
	/// </summary>
	public const int GET_AVATARS = GSFUserMessageTypes.GET_AVATARS;
	public const int GET_BLOCKED_PLAYERS = GSFUserMessageTypes.GET_BLOCKED_PLAYERS;
	public const int GET_FRIEND_AVATARS = GSFUserMessageTypes.GET_FRIEND_AVATARS;
	public const int GET_NPC_RELATIONSHIPS = GSFUserMessageTypes.GET_NPC_RELATIONSHIPS;
	public const int GET_NPCS = GSFUserMessageTypes.GET_NPCS;
	public const int GET_REQUIRED_EXPERIENCE = GSFUserMessageTypes.GET_REQUIRED_EXPERIENCE;
}
