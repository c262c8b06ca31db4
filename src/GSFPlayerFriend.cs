/*
 * Describes one friendship entry between playerId and friendPlayerId, with status, points, dates,
 * ordinal and attached items, and round-trips it through the protocol stream. SerializeMembers
 * writes the base members and then the thirteen fields in declaration order. DeserializeMembers
 * reads them back in that same sequence with no field markers, so any field added, removed or
 * moved must change in both methods at once.
 */
using System.Collections;
using System.Collections.Generic;
using System;
public class GSFPlayerFriend : MelsaVoObject
{
    public GSFOID playerId;
    public int friendStatus;
    public string comment;
    public GSFOID friendPlayerId;
    public string friendName;
    public Nullable<DateTime> createDate;
    public GSFOID sendObjectID;
    public int friendshipPoints;
    public GSFPlayerAttachmentItem playerAttachmentItem;
    public GSFPlayerItem playerItem;
    /// <summary>
    /// Holds a whole list, unlike the single playerItem above it, and is read back by
    /// ReadObjectList&lt;GSFPlayerItem&gt; into a List&lt;GSFPlayerItem&gt;.
    /// </summary>
    public List<GSFPlayerItem> allPlayerItems;
    public Nullable<DateTime> acceptedDate;
    public int ordinal;

    public GSFPlayerFriend()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.playerId);
        output.Write(this.friendStatus);
        output.Write(this.comment);
        output.Write(this.friendPlayerId);
        output.Write(this.friendName);
        output.Write(this.createDate);
        output.Write(this.sendObjectID);
        output.Write(this.friendshipPoints);
        output.Write(this.playerAttachmentItem);
        output.Write(this.playerItem);
        output.Write(this.allPlayerItems);
        output.Write(this.acceptedDate);
        output.Write(this.ordinal);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.playerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.friendStatus = input.ReadInt();
        this.comment = input.ReadString();
        this.friendPlayerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.friendName = input.ReadString();
        this.createDate = input.ReadUtcDate();
        this.sendObjectID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.friendshipPoints = input.ReadInt();
        // Nested objects are read by passing the expected type to ReadObject and casting the
        // result. If the stream yields an object of another type at this spot, the cast throws
        // InvalidCastException.
        this.playerAttachmentItem = ((GSFPlayerAttachmentItem)input.ReadObject(typeof(GSFPlayerAttachmentItem)));
        this.playerItem = ((GSFPlayerItem)input.ReadObject(typeof(GSFPlayerItem)));
        this.allPlayerItems = input.ReadObjectList<GSFPlayerItem>();
        this.acceptedDate = input.ReadUtcDate();
        this.ordinal = input.ReadInt();
    }
}
