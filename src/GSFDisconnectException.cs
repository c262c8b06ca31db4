#if RELEASE
using System;

/// <summary>
/// The connection was closed by the other side.
/// </summary>
public class GSFDisconnectException : GSFCommsException
{
	public GSFDisconnectException(string message) : base(message)
	{
	}
}
#endif
