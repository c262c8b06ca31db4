/*
 * Sends an inventory ID with an int action code and receives a bool, isUpdated. Both messages
 * write their base members first and then their own fields, and read them back in the same order.
 */
#pragma warning disable 108, 114

public class GSFRemoveAndDetachMazeItemSvc : GSFClientService
{
	public GSFRemoveAndDetachMazeItemSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID inventoryID;
	/// <summary>
	/// This is a plain int with no constants defined in this class, so any value passes through
	/// serialization unchanged after inventoryID.
	/// </summary>
	public int action;

	public GSFRequest(GSFOID inventoryID, int action)
	{
		this.inventoryID = inventoryID;
		this.action = action;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(inventoryID);
		output.Write(action);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
		action = input.ReadInt();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	public bool isUpdated;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(isUpdated);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		isUpdated = input.ReadBool();
	}
}
#endregion
}
