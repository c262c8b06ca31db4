/// <summary>
/// Codes for why a player left, numbered from 1. There is no 0 value here.
/// </summary>
public class GSFExitType
{
	/// <summary>
	/// Normal exit.
	/// </summary>
	public const int NORMAL = 1;
	/// <summary>
	/// Logout.
	/// </summary>
	public const int LOGOUT = 2;
	public const int FILTER = 3;
	/// <summary>
	/// Disconnected.
	/// </summary>
	public const int DISCONN = 4;
	/// <summary>
	/// The values are fixed wire numbers, so the existing ones must keep their numbers.
	/// </summary>
	public const int EVICT = 5;
	/// <summary>
	/// Exited location because it closed.
	/// </summary>
	public const int LOC_CLOSE = 6;

}
