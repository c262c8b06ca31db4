/// <summary>
/// Holds integer entrance codes 0 through 4 as constants; the class has no other members.
/// </summary>
public class GSFEntranceType
{
	public const int ILG = 0;
	/// <summary>
	/// Generic login.
	/// </summary>
	public const int NORMAL = 1;
	public const int LOGIN = 2;
	public const int FILTER = 3;
	public const int RECONNECT = 4;

}
