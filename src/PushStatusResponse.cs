/// <summary>
/// Holds a progress value for a pushed status.
/// </summary>
public class PushStatusResponse {
	public int percentage;
}
