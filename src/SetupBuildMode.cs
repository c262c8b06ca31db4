/// <summary>
/// Queue step that switches the builder mode by firing its button event (e.g. "PlayMode: Click")
/// before a transition.
/// </summary>
public class SetupBuildMode : QueueableObject
{
	private string mModeEvent;

	public SetupBuildMode(string modeEvent)
	{
		mModeEvent = modeEvent;
	}

	public override void Begin()
	{
		EventReceiver.TriggerEvent(mModeEvent, null);
		End();
	}
}
