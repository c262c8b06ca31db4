/*
 * Sends a village ID and a sender player ID, and receives a response with no fields beyond its
 * base.
 */
#pragma warning disable 108, 114

public class GSFRejectVillageInviteSvc : GSFClientService
{
	public GSFRejectVillageInviteSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID villageID;
	/// <summary>
	/// Both fields are GSFOID. Swapping them in only one of the two methods would still deserialize
	/// but would exchange the two IDs.
	/// </summary>
	public GSFOID senderPlayerID;

	public GSFRequest(GSFOID villageID, GSFOID senderPlayerID)
	{
		this.villageID = villageID;
		this.senderPlayerID = senderPlayerID;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(villageID);
		output.Write(senderPlayerID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		senderPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{

	public GSFResponse() {}
}
#endregion
}
