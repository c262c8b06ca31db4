/*
 * Sends one player container ID and gets back two integer balances, storeBalance and then
 * moneyBalance. Both are 32-bit ints read with ReadInt, so the writer's int overload must be the
 * one used for them.
 */
#pragma warning disable 108, 114

public class GSFRedeemUserStoreSalesSvc : GSFClientService
{
	public GSFRedeemUserStoreSalesSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerContainerID;

	public GSFRequest(GSFOID playerContainerID)
	{
		this.playerContainerID = playerContainerID;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerContainerID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	/// <summary>
	/// If these two fields were swapped in only one method, the values would still deserialize
	/// without error but land in the wrong fields, because both have the same type.
	/// </summary>
	public int storeBalance;
	public int moneyBalance;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(storeBalance);
		output.Write(moneyBalance);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		storeBalance = input.ReadInt();
		moneyBalance = input.ReadInt();
	}
}
#endregion
}
