/// <summary>
/// A chat entry with no sender id, always marked public, that carries the speaking NPC's display
/// name instead.
/// </summary>
public class NPCChatEntry : ChatEntry
{
    string mOwnerName;
    public NPCChatEntry(string ownerName, string message, ChatPrivacy privacy)
        : base(null, message, ChatPrivacy.publicChat)
    {
        mOwnerName = ownerName;
    }

    public string npcName
    {
        get { return mOwnerName; }
    }
}
