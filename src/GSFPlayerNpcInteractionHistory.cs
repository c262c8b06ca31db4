/*
 * Records a player's interactions with an npcID about an objectID as a creation date and a count,
 * and moves the record through the protocol stream. Base members come first, then createDate,
 * count and the three ids, read back in that exact order.
 */
using System;
public class GSFPlayerNpcInteractionHistory : MelsaVoObject
{
    public Nullable<DateTime> createDate;
    public int count;
    public GSFOID playerID;
    public GSFOID npcID;
    public GSFOID objectID;

    public GSFPlayerNpcInteractionHistory()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.createDate);
        output.Write(this.count);
        output.Write(this.playerID);
        output.Write(this.npcID);
        output.Write(this.objectID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.createDate = input.ReadUtcDate();
        this.count = input.ReadInt();
        this.playerID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.npcID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.objectID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
    }
}
