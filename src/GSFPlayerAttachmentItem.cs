/*
 * Describes an attached item with an ordinal and a nested list of further attachment items, so
 * attachments form a tree that is serialized recursively.
 */
using System.Collections.Generic;

public class GSFPlayerAttachmentItem : GSFTransportObject
{
    public GSFItem item;
    public int ordinal;
    /// <summary>
    /// Each element is itself a GSFPlayerAttachmentItem, so writing and reading this list descends
    /// through every nested level.
    /// </summary>
    public List<GSFPlayerAttachmentItem> playerAttachmentItems;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (item);
        output.Write (ordinal);
        output.Write (playerAttachmentItems);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        item = (GSFItem)input.ReadObject (typeof(GSFItem));
        ordinal = input.ReadInt ();
        playerAttachmentItems = input.ReadObjectList<GSFPlayerAttachmentItem> ();
    }
}
