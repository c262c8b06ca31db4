#if RELEASE
/// <summary>
/// Outcome of opening a session.
/// </summary>
public enum ConnectionResultStatus
{
	OK,
	AlreadyOpen,
	FailedToConnect
}
#endif
