/// <summary>
/// Chat privacy setting: none, public chat or private chat.
/// </summary>
public enum ChatPrivacy
{
	NONE,
	publicChat,
	privateChat
}
