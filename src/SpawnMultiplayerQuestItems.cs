/// <summary>
/// Queue step that places the items of a multiplayer quest at its spawn point sets, as a mob quest's are.
/// </summary>
public class SpawnMultiplayerQuestItems : SpawnMobquestItems
{
	public SpawnMultiplayerQuestItems(MultiplayerQuest quest) : base(quest)
	{
	}
}
