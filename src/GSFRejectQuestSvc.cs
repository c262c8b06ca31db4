/*
 * Sends one player quest ID, and the response has no fields of its own, so only its base members
 * are read back. The request writes its base members and then the ID, and reads them in that
 * order.
 */
#pragma warning disable 108, 114

public class GSFRejectQuestSvc : GSFClientService
{
	public GSFRejectQuestSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerQuestId;

	public GSFRequest(GSFOID playerQuestId)
	{
		this.playerQuestId = playerQuestId;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerQuestId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerQuestId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{

	public GSFResponse() {}
}
#endregion
}
