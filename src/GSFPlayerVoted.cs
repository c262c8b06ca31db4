/*
 * Serializes a vote tally record: owner and instance identifiers, an opaque state byte array,
 * three pairs of vote integers, two ranks, voting period dates, a name and a processed flag.
 * SerializeMembers writes the base members and then all twenty fields in declaration order.
 * DeserializeMembers reads them back with matching typed readers, so a change to a field means
 * editing both methods in step.
 */
using System;

public class GSFPlayerVoted : MelsaVoObject {
	public Nullable<DateTime> createDate;
	public GSFOID ownerID;
	public GSFOID instanceID;
	public GSFOID instanceTypeID;
	/// <summary>
	/// Sent and received as one raw array through ReadByteArray; nothing in this class looks inside
	/// the bytes.
	/// </summary>
	public Byte[] instanceState;
	public GSFOID voteTypeID;
	public Nullable<DateTime> lastVoteDate;
	public int totalVotes;
	public int totalVoteCount;
	public int currentVotes;
	public int currentVoteCount;
	public int previousVotes;
	public int previousVoteCount;
	public Nullable<DateTime> votingStartDate;
	public Nullable<DateTime> votingEndDate;
	public String name;
	public int totalRank;
	public int currentRank;
	public GSFOID mimeTypeID;
	public bool isProcessed;

	public GSFPlayerVoted(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.createDate);
		output.Write(this.ownerID);
		output.Write(this.instanceID);
		output.Write(this.instanceTypeID);
		output.Write(this.instanceState);
		output.Write(this.voteTypeID);
		output.Write(this.lastVoteDate);
		// The six vote integers go out as three pairs, total, current and previous, each Votes
		// value before its VoteCount value, and the reader keeps the same pairing.
		output.Write(this.totalVotes);
		output.Write(this.totalVoteCount);
		output.Write(this.currentVotes);
		output.Write(this.currentVoteCount);
		output.Write(this.previousVotes);
		output.Write(this.previousVoteCount);
		output.Write(this.votingStartDate);
		output.Write(this.votingEndDate);
		output.Write(this.name);
		output.Write(this.totalRank);
		output.Write(this.currentRank);
		output.Write(this.mimeTypeID);
		output.Write(this.isProcessed);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.createDate = input.ReadUtcDate();
		this.ownerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.instanceTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.instanceState = input.ReadByteArray();
		this.voteTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.lastVoteDate = input.ReadUtcDate();
		this.totalVotes = input.ReadInt();
		this.totalVoteCount = input.ReadInt();
		this.currentVotes = input.ReadInt();
		this.currentVoteCount = input.ReadInt();
		this.previousVotes = input.ReadInt();
		this.previousVoteCount = input.ReadInt();
		this.votingStartDate = input.ReadUtcDate();
		this.votingEndDate = input.ReadUtcDate();
		this.name = input.ReadString();
		this.totalRank = input.ReadInt();
		this.currentRank = input.ReadInt();
		this.mimeTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.isProcessed = input.ReadBool();
	}
}
