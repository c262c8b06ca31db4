#if RELEASE
using System;

/// <summary>
/// A failure in the session's transport or codec.
/// </summary>
public class GSFCommsException : Exception
{
	public GSFCommsException(string message) : base(message)
	{
	}

	public GSFCommsException(string message, Exception inner) : base(message, inner)
	{
	}
}
#endif
