/// <summary>
/// Shows messages from the game's operators in the public chat.
/// </summary>
public class SystemMessageManager
{
	public static readonly SystemMessageManager Instance = new SystemMessageManager();

	public void HandleSystemShutdown(Notification msg)
	{
		string text = string.IsNullOrEmpty(msg.notificationText) ? "The server is shutting down." : msg.notificationText;
		ChatManager.Instance.publicChat.AddSystemMessageEntry(text);
	}
}
