/// <summary>
/// A chat entry whose base always gets a null first argument and publicChat privacy.
/// </summary>
public class SystemMessageEntry : ChatEntry
{
    public SystemMessageEntry(string message, ChatPrivacy privacy)
        : base(null, message, ChatPrivacy.publicChat)
    {
    }
}
