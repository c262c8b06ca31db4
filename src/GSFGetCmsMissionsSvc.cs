/// <summary>
/// Queries missions: the request sends a quest type identifier, a list of hierarchy strings and a
/// flag, and the response returns a list of quests. Both nested types write their base members
/// first and then their own fields, reading them back in the same sequence.
/// </summary>
public class GSFGetCmsMissionsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID questTypeID;

		public System.Collections.Generic.List<string> hierarchies;

		public bool returnLocked;

		public GSFRequest(GSFOID questTypeID, System.Collections.Generic.List<string> hierarchies, bool returnLocked)
		{
			this.questTypeID = questTypeID;
			this.hierarchies = hierarchies;
			this.returnLocked = returnLocked;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.questTypeID);
			// The fields go out as questTypeID, then hierarchies, then returnLocked, and
			// DeserializeMembers reads them in that order, so any field that is inserted or moved
			// must change in both methods together.
			output.Write(this.hierarchies);
			output.Write(this.returnLocked);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.questTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.hierarchies = input.ReadObjectList<string>();
			this.returnLocked = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFQuest> missions;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.missions);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.missions = input.ReadObjectList<GSFQuest>();
		}
	}
}
