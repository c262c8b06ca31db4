/*
 * Records votes by one player on an instance tied to an owner id, with instance-type and vote-type
 * ids, creation and last-vote dates, and two counters. It round-trips the record through the
 * protocol stream. The nine fields follow the base members in one fixed order in both methods.
 */
using System;
public class GSFPlayerVote : MelsaVoObject
{
    public Nullable<DateTime> createDate;
    public GSFOID playerID;
    public GSFOID ownerID;
    public GSFOID instanceID;
    public GSFOID instanceTypeID;
    public GSFOID voteTypeID;
    public Nullable<DateTime> lastVoteDate;
    public int votes;
    public int voteCount;

    public GSFPlayerVote()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.createDate);
        output.Write(this.playerID);
        output.Write(this.ownerID);
        output.Write(this.instanceID);
        output.Write(this.instanceTypeID);
        output.Write(this.voteTypeID);
        output.Write(this.lastVoteDate);
        // votes and voteCount are adjacent ints, so their order is the only thing that tells them
        // apart on the stream.
        output.Write(this.votes);
        output.Write(this.voteCount);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.createDate = input.ReadUtcDate();
        this.playerID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.ownerID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.instanceID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.instanceTypeID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.voteTypeID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.lastVoteDate = input.ReadUtcDate();
        this.votes = input.ReadInt();
        this.voteCount = input.ReadInt();
    }
}
