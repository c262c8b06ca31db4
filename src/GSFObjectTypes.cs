/// <summary>
/// Base of the object type tables; names the types notifications are routed by.
/// </summary>
public class GSFObjectTypes
{
	public const int OT_QUPT = MelsaVoObjectTypes.PLAYER_QUEST;
	public const int OT_QUESTITE = MelsaVoObjectTypes.QUEST_ITEM;
}
