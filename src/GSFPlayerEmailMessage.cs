/*
 * Carries one player email message: its identifier and date, the sender's identifier and name,
 * recipient and copy lists as separate identifier and name lists, subject, body, a read flag, an
 * attachment identifier and a canned message. Fields are written after the base members in a fixed
 * order, and DeserializeMembers reads them back in that order, using ReadObjectList for the four
 * lists.
 */
using System;
using System.Collections.Generic;

public class GSFPlayerEmailMessage : GSFTransportObject
{
    public GSFOID messageID;
    public DateTime? createDate;
    public GSFOID fromPlayerID;
    public string fromPlayerName;
    /// <summary>
    /// Identifiers and names travel as separate lists, toPlayerIDs with toPlayerNames and
    /// ccPlayerIDs with ccPlayerNames; nothing here keeps a pair the same length.
    /// </summary>
    public List<GSFOID> toPlayerIDs;
    public List<string> toPlayerNames;
    public List<GSFOID> ccPlayerIDs;
    public List<string> ccPlayerNames;
    public string subject;
    public string content;
    public bool read;
    /// <summary>
    /// Holds an identifier only; the attached object itself is not part of this message.
    /// </summary>
    public GSFOID attachmentObjectID;
    public GSFCannedMessage cannedMessage;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (messageID);
        output.Write (createDate);
        output.Write (fromPlayerID);
        output.Write (fromPlayerName);
        output.Write (toPlayerIDs);
        output.Write (toPlayerNames);
        output.Write (ccPlayerIDs);
        output.Write (ccPlayerNames);
        output.Write (subject);
        output.Write (content);
        output.Write (read);
        output.Write (attachmentObjectID);
        output.Write (cannedMessage);
    }
    /// <summary>
    /// Reads the four lists in the order IDs, names, copy IDs, copy names, matching
    /// SerializeMembers; reading them in another order would put names into identifier lists.
    /// </summary>
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        messageID = (GSFOID)input.ReadObject (typeof(GSFOID));
        createDate = input.ReadUtcDate ();
        fromPlayerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        fromPlayerName = input.ReadString ();
        toPlayerIDs = input.ReadObjectList<GSFOID> ();
        toPlayerNames = input.ReadObjectList<string> ();
        ccPlayerIDs = input.ReadObjectList<GSFOID> ();
        ccPlayerNames = input.ReadObjectList<string> ();
        subject = input.ReadString ();
        content = input.ReadString ();
        read = input.ReadBool ();
        attachmentObjectID = (GSFOID)input.ReadObject (typeof(GSFOID));
        cannedMessage = (GSFCannedMessage)input.ReadObject (typeof(GSFCannedMessage));
    }
}
