/// <summary>
/// Message pair for moving a village. The request sends a village id with home and store plot ids,
/// and the response returns home and store plot ids. Each message writes its base fields first and
/// then its ids in declaration order, and DeserializeMembers reads them in that same order. Request
/// and response each declare their own homePlotID and storePlotID, so values are not shared between
/// the two.
/// </summary>
public class GSFMoveVillageSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID villageID;
		public GSFOID homePlotID;
		public GSFOID storePlotID;
		
		public GSFRequest(GSFOID villageID, GSFOID homePlotID, GSFOID storePlotID)
		{
			this.villageID = villageID;
			this.homePlotID = homePlotID;
			this.storePlotID = storePlotID;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(villageID);
			output.Write(homePlotID);
			output.Write(storePlotID);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
			homePlotID = (GSFOID)input.ReadObject(typeof(GSFOID));
			storePlotID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFOID homePlotID;
		public GSFOID storePlotID;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(homePlotID);
			output.Write(storePlotID);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			homePlotID = (GSFOID)input.ReadObject(typeof(GSFOID));
			storePlotID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	
}
