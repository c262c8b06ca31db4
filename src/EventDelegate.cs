/// <summary>
/// An event registered from code: when its eventName is triggered it calls callback with its own
/// param, or with the trigger's parameter when it has none.
/// </summary>
public class EventDelegate : GameEvents
{
	public delegate void EvntDelegate(object param);

	public EvntDelegate callback;

	public object param;

	public override void FireEvent(object triggerParam)
	{
		if (callback != null)
			callback(param != null ? param : triggerParam);
	}
}
