/// <summary>
/// Holds a task instance id and whether it was abandoned.
/// </summary>
public class QuitTaskResponse {
	public GSFOID TaskInstanceId;
	public bool IsAbandoned;
}
