/// <summary>
/// Progress of reading the server configuration file.
/// </summary>
public enum ConfigState
{
	NotStarted,
	WaitingForFile,
	Finished,
	UseDefaults
}
