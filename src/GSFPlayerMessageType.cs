/// <summary>
/// Message numbers of the mission and quest invite calls, under the names MissionController uses.
/// </summary>
public static class GSFPlayerMessageType
{
	public const int AcceptQuestInvite = GSFUserMessageTypes.ACCEPT_QUEST_INVITE;
	public const int DeclineQuestInvite = GSFUserMessageTypes.DECLINE_QUEST_INVITE;
	public const int GetAllPlayerMissions = GSFUserMessageTypes.GET_PLAYER_MISSIONS;
	public const int GetPlayerMissionDetail = GSFUserMessageTypes.GET_PLAYER_MISSION_DETAIL;
	public const int GetPlayerQuestInvite = GSFUserMessageTypes.GET_PLAYER_QUEST_INVITE;
	public const int GetPlayerReceivedQuestInvites = GSFUserMessageTypes.GET_PLAYER_RECEIVED_QUEST_INVITE;
	public const int PurchaseQuest = GSFUserMessageTypes.PURCHASE_QUEST;
	public const int SendQuestInvite = GSFUserMessageTypes.SEND_QUEST_INVITE;
}
