/// <summary>
/// The character animation changes sent to the character's scripts as "OnCharAnimEvent".
/// </summary>
public enum CharAnimEvent
{
	Idle,
	Move,
	Jump,
	Land
}
