public static class HostSettings
{
#if RELEASE
	public const bool BuildConfigIsDebug = false;
#else
	public const bool BuildConfigIsDebug = true;
#endif
}
