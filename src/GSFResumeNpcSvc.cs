/// <summary>
/// Sends one NPC identifier; unlike its neighbours, the nested messages derive from
/// GSFUserService's request and response, so their base fields come from that class.
/// </summary>
public class GSFResumeNpcSvc : GSFClientService
{
	public class GSFRequest : GSFUserService.GSFRequest
	{
		public GSFOID npcID;

		public GSFRequest(GSFOID npcID)
		{
			this.npcID = npcID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(npcID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFUserService.GSFResponse
	{
	}
}
