/// <summary>
/// Message pair for village details: the request carries a GSFOID village ID and the response a
/// GSFVillage. Both are written after the base members and read back with ReadObject given the
/// expected type, then cast. The write and read sequences must stay in step for each message.
/// </summary>
public class GSFVillageInfoSvc : GSFClientService 
{

	public class GSFRequest : GSFClientService.GSFRequest 
	{
		public GSFOID villageID;

		public GSFRequest(GSFOID villageID)
			:
			base()
		{this.villageID = villageID;
		}

	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(villageID);

		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse 
	{
		public GSFVillage village;
	
	    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(village);
		}

	    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			village = (GSFVillage)input.ReadObject(typeof(GSFVillage));
		}
	}

}
