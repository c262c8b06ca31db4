/// <summary>
/// Settings of the build the client runs in.
/// </summary>
public static class HostSettings
{
#if RELEASE
	public const bool BuildConfigIsDebug = false;
#else
	public const bool BuildConfigIsDebug = true;
#endif
}
