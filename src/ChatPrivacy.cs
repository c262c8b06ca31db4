/// <summary>
/// Whether a chat entry was said in public or private chat.
/// </summary>
public enum ChatPrivacy
{
	NONE,
	publicChat,
	privateChat
}
