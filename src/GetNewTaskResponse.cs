/// <summary>
/// Holds the server's answer when a new task is requested. Status says whether the task can be
/// offered and, if not, the reason (cooldown, energy, relationship or character level, none left).
/// RewardType says when the reward is granted. The text fields, awards, limits and ids describe the
/// offered task.
/// </summary>
public class GetNewTaskResponse {
	public GetNewTaskResponse.RewardDeliveryType RewardType = GetNewTaskResponse.RewardDeliveryType.AfterNpc;
	public GetNewTaskResponse.Status TaskStatus;
	public string TaskDescription;
	public string InProgressDescription;
	public string TaskObjectiveDescription;
	public string TaskDeclinedDescription;
	public string AwardXP;
	public string AwardPoints;
	public string ItemsToCollect;
	public string TaskTitle;
	public GSFOID CMSTaskId;
	public GSFOID NPCId;
	public int? CoolDownTime = 10;
	public int EnergyDemand = 10;
	public int TimeLimit;
	public bool IsMultiplayer;
	public string JsonFileUrl;
	public GSFQuest quest;
	public enum RewardDeliveryType
	{
		Immediate,
		AfterNpc,
		NpcLess,
	}
	public enum Status
	{
		Available,
		CoolDownTimeIsActive,
		NotAvailable,
		AllTaskCompleted,
		NotEnoughEnergy,
		NotEnoughRelationshipLevel,
		NotEnoughCharacterLevel,
	}
}
