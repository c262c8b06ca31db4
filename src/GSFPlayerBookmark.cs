
/// <summary>
/// Extends the player inventory object with a bookmark: the owning player, the bookmarked object's
/// identifier and integer type, its owner and its location, serialized after the inherited members
/// in that order.
/// </summary>
public class GSFPlayerBookmark : GSFPlayerInventoryObject
{
    public GSFOID playerID;
    public GSFOID bookmarkObjectID;
    /// <summary>
    /// Raw int type code; nothing here checks or maps it.
    /// </summary>
    public int bookmarkObjectType;
    public GSFOID bookmarkOwnerID;
    public GSFOID bookmarkLocationID;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (playerID);
        output.Write (bookmarkObjectID);
        output.Write (bookmarkObjectType);
        output.Write (bookmarkOwnerID);
        output.Write (bookmarkLocationID);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        // Reads the five bookmark fields in the exact order SerializeMembers writes them, after
        // the inherited inventory members.
        base.DeserializeMembers (protocol, input);
        playerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        bookmarkObjectID = (GSFOID)input.ReadObject (typeof(GSFOID));
        bookmarkObjectType = input.ReadInt ();
        bookmarkOwnerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        bookmarkLocationID = (GSFOID)input.ReadObject (typeof(GSFOID));
    }
}
