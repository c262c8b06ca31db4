/// <summary>
/// Zone load step that asks the server to announce the mob quest events already running in the
/// zone (they arrive as EventInProgress notifications); the step ends when the server answers.
/// </summary>
public class TriggerMobquestEvents : QueueableObject
{
	public TriggerMobquestEvents()
	{
	}

	public override void Begin()
	{
		QuestManager.Instance.QuestEventInProgress(OnEventsTriggered, OnEventsTriggerError);
	}

	private void OnEventsTriggered(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext)
	{
		End();
	}

	private void OnEventsTriggerError(GSFSession session, GSFErrorMessage error, GSFRequestMessage request, params object[] viewContext)
	{
		Debugger.LogError("Mob quest events in progress could not be requested");
		End();
	}
}
