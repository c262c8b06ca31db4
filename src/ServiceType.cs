/// <summary>
/// Message numbers of the calls made before login.
/// </summary>
public static class ServiceType
{
	public const int GET_CLIENT_VERSION_INFO = GSFUserMessageTypes.GET_CLIENT_VERSION_INFO;
}
