/// <summary>
/// Action codes of the quest's synchronized-object service, as the quest scripts name them.
/// </summary>
public enum QuestManageSyncCommand
{
	/// <summary>
	/// Registers the given objects (with their new state) on the quest's parent location.
	/// </summary>
	ADD_SYNC_ON_PARENT = GSFManageSynchronizedObjectsSvc.ACTION_REGISTER_OBJECTS
}
