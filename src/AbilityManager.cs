/// <summary>
/// Runs a quest ability on a player: denixing frees a nixed (frozen) player.
/// </summary>
public class AbilityManager
{
	public enum AbilityType
	{
		DenixPlayer
	}

	public static readonly AbilityManager Instance = new AbilityManager();

	protected AbilityManager()
	{
	}

	public void DoAbility(AbilityType ability, GSFOID playerId)
	{
		switch (ability)
		{
			case AbilityType.DenixPlayer:
				UnfreezeAbility.UnfreezePlayer(playerId);
				break;
		}
	}
}
