/// <summary>
/// DONT_REQUIRE_LISTENER is pinned to 0, so it is the default value of a MessengerMode field.
/// </summary>
public enum MessengerMode
{
	/// <summary>
	/// Don't worry about whether there is a listener when a broadcast is attempted
	/// Don't check if the listener list has changed during broadcast operations
	/// </summary>
	DONT_REQUIRE_LISTENER=0,
	
	/// <summary>
	/// Logs if there's ever a broadcast with no listeners
	/// Logs an error if the listener list changes during a broadcast operation
	/// </summary>
	REQUIRE_LISTENER
}
