/// <summary>
/// Message pair that sends an NPC id and an int point delta. Its request and response derive from
/// GSFUserService's message types rather than GSFClientService's, so the base fields written first
/// come from there. The response adds nothing of its own.
/// </summary>
public class GSFNpcInteractionSvc : GSFClientService
{
	public class GSFRequest : GSFUserService.GSFRequest
	{
		public GSFOID npcID;
		public int deltaPoints;
		
		public GSFRequest(GSFOID npcID, int deltaPoints)
		{
			this.npcID = npcID;
			this.deltaPoints = deltaPoints;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(npcID);
			output.Write(deltaPoints);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
			deltaPoints = input.ReadInt();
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
