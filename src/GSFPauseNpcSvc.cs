/// <summary>
/// Message pair that sends a single NPC id. Its request and response derive from GSFUserService's
/// message types, and the response adds no fields of its own.
/// </summary>
public class GSFPauseNpcSvc : GSFClientService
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
		
		public GSFResponse()
			: base()
		{
		}
		
		
	}
	
}
