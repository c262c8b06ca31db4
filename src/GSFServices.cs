/// <summary>
/// Message numbers named after their service classes.
/// </summary>
public static class GSFServices
{
	public const int EnterBuildingSvc = GSFUserMessageTypes.ENTER_BUILDING;
}
