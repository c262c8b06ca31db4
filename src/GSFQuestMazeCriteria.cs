/*
 * Adds no members, so it behaves exactly like GSFMazeSearchCriteria under a separate type name.
 */
#pragma warning disable 108, 114

public class GSFQuestMazeCriteria : GSFMazeSearchCriteria
{
	public GSFQuestMazeCriteria() {}
}
