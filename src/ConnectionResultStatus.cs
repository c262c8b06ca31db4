#if RELEASE
public enum ConnectionResultStatus
{
	OK,
	AlreadyOpen,
	FailedToConnect
}
#endif
