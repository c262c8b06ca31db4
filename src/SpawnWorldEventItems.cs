/// <summary>
/// Queue step that places the items of a world event at its spawn point sets, as a mob quest's are.
/// </summary>
public class SpawnWorldEventItems : SpawnMobquestItems
{
	public SpawnWorldEventItems(WorldEvent quest) : base(quest)
	{
	}
}
