/*
 * Sends a friend's player ID and a sendNotification flag, and receives a response with no fields
 * beyond its base.
 */
#pragma warning disable 108, 114

public class GSFRemoveFriendSvc : GSFClientService
{
	public GSFRemoveFriendSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID friendPlayerID;
	/// <summary>
	/// This is written and read as a bool right after the ID, so both methods must keep that order.
	/// </summary>
	public bool sendNotification;

	public GSFRequest(GSFOID friendPlayerID, bool sendNotification)
	{
		this.friendPlayerID = friendPlayerID;
		this.sendNotification = sendNotification;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(friendPlayerID);
		output.Write(sendNotification);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		friendPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		sendNotification = input.ReadBool();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{

	public GSFResponse() {}
}
#endregion
}
