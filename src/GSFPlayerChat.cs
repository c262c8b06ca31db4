/*
 * Carries one chat message with sender, recipient, channel type and private group identifiers, a
 * creation date, the message text and paging values. Fields are written after the base members in
 * a fixed order and read back in the same order.
 */
using System;

public class GSFPlayerChat : MelsaVoObject
{
    public GSFOID playerID;
    public DateTime? createDate;
    public GSFOID recipientPlayerID;
    public GSFOID chatChannelTypeID;
    public string message;
    public GSFOID playerChatPrivateGroupID;
    /// <summary>
    /// currentPage and numberOfPages are plain ints read with ReadInt; nothing here checks that the
    /// current page is within the page count.
    /// </summary>
    public int currentPage;
    public int numberOfPages;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (playerID);
        output.Write (createDate);
        output.Write (recipientPlayerID);
        output.Write (chatChannelTypeID);
        output.Write (message);
        output.Write (playerChatPrivateGroupID);
        output.Write (currentPage);
        output.Write (numberOfPages);
    }
    /// <summary>
    /// Mirrors SerializeMembers field for field, ending with the two paging integers.
    /// </summary>
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        playerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        createDate = input.ReadUtcDate ();
        recipientPlayerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        chatChannelTypeID = (GSFOID)input.ReadObject (typeof(GSFOID));
        message = input.ReadString ();
        playerChatPrivateGroupID = (GSFOID)input.ReadObject (typeof(GSFOID));
        currentPage = input.ReadInt ();
        numberOfPages = input.ReadInt ();
    }
}
