/// <summary>
/// Player quest states as the action numbers of GSFGetPlayerMissionsSvc's request, which are the
/// values of GSFGetPlayerQuestAction.
/// </summary>
public static class GSFPlayerQuestState
{
	public const int AVAILABLE = (int)GSFGetPlayerQuestAction.AVAILABLE;
	public const int ACCEPTED = (int)GSFGetPlayerQuestAction.ACCEPTED;
	public const int STARTED = (int)GSFGetPlayerQuestAction.STARTED;
	public const int COMPLETED = (int)GSFGetPlayerQuestAction.COMPLETED;
}
