/// <summary>
/// Message header flag bits, the values of GSFHeaderFlags: a notify is not a service call, and a
/// service call without RESPONSE is a request.
/// </summary>
public enum Flag
{
	RESPONSE = GSFHeaderFlags.Response,
	NOT_SERVICE = GSFHeaderFlags.Notify,
	DISCARDABLE = GSFHeaderFlags.Discardable
}
