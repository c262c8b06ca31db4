/// <summary>
/// Message pair for a vote. The request carries owner, instance, instance type and vote type IDs
/// followed by an integer vote count, all set by its constructor. The response carries a
/// GSFPlayerVoted and a canVote flag. Each message writes the base members first and then its
/// fields in declaration order. DeserializeMembers reads them back in that exact sequence, with
/// ReadObject for the object fields, so reordering a field on one side only would misalign every
/// value after it.
/// </summary>
public class GSFVoteOnPlayerVotedSvc : GSFClientService 
{

	public class GSFRequest : GSFClientService.GSFRequest 
	{
		public GSFOID ownerID;
		public GSFOID instanceID;
		public GSFOID instanceTypeID;
		public GSFOID voteTypeID;
		public int votes;

		public GSFRequest(GSFOID ownerID, GSFOID instanceID, GSFOID instanceTypeID, GSFOID voteTypeID, int votes)
			:
			base()
		{this.ownerID = ownerID;
			this.instanceID = instanceID;
			this.instanceTypeID = instanceTypeID;
			this.voteTypeID = voteTypeID;
			this.votes = votes;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(ownerID);
			output.Write(instanceID);
			output.Write(instanceTypeID);
			output.Write(voteTypeID);
			output.Write(votes);
		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			ownerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
			instanceTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			voteTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			votes = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse 
	{
		public GSFPlayerVoted playerVoted;
		public bool canVote;
	
	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerVoted);
			output.Write(canVote);
		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerVoted = (GSFPlayerVoted)input.ReadObject(typeof(GSFPlayerVoted));
			canVote = input.ReadBool();
		}
	}
}
