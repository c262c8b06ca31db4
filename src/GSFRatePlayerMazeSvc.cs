/*
 * Sends two object IDs and a short rating value, and the response adds no fields beyond its base.
 * The request writes its base members first and reads them back in the same order.
 */
#pragma warning disable 108, 114

public class GSFRatePlayerMazeSvc : GSFClientService
{
	public GSFRatePlayerMazeSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerID;
	public GSFOID mazeID;
	/// <summary>
	/// This is stored as a short, so it goes through the short overload and must be read with
	/// ReadShort. A value such as 40000 cannot be passed without a narrowing cast, because a short
	/// tops out at 32767.
	/// </summary>
	public short rating;

	public GSFRequest(GSFOID playerID, GSFOID mazeID, short rating)
	{
		this.playerID = playerID;
		this.mazeID = mazeID;
		this.rating = rating;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerID);
		output.Write(mazeID);
		output.Write(rating);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		rating = input.ReadShort();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{

	public GSFResponse() {}
}
#endregion
}
