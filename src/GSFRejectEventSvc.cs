/*
 * Sends one player event ID and receives a single bool, isRejected. Each message writes its base
 * members before its own field and reads them back in the same order.
 */
#pragma warning disable 108, 114

public class GSFRejectEventSvc : GSFClientService
{
	public GSFRejectEventSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerEventID;

	public GSFRequest(GSFOID playerEventID)
	{
		this.playerEventID = playerEventID;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerEventID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerEventID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	/// <summary>
	/// This defaults to false in a response built with the parameterless constructor, until
	/// DeserializeMembers sets it from the stream.
	/// </summary>
	public bool isRejected;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(isRejected);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		isRejected = input.ReadBool();
	}
}
#endregion
}
