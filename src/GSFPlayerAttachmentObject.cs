
/// <summary>
/// Records an attachment relation through three object identifiers (sent, child and parent) plus an
/// ordinal, serialized after the base members in that order and read back identically.
/// </summary>
public class GSFPlayerAttachmentObject : MelsaVoObject
{
    public GSFOID sentObjectID;
    public GSFOID childObjectID;
    public GSFOID parentObjectID;
    /// <summary>
    /// Plain int read with ReadInt, so it always holds a number, zero when unset.
    /// </summary>
    public int ordinal;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (sentObjectID);
        output.Write (childObjectID);
        output.Write (parentObjectID);
        output.Write (ordinal);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        // Reads the three identifiers and the ordinal in write order; a swap here would silently
        // exchange child and parent.
        base.DeserializeMembers (protocol, input);
        sentObjectID = (GSFOID)input.ReadObject (typeof(GSFOID));
        childObjectID = (GSFOID)input.ReadObject (typeof(GSFOID));
        parentObjectID = (GSFOID)input.ReadObject (typeof(GSFOID));
        ordinal = input.ReadInt ();
    }
}
