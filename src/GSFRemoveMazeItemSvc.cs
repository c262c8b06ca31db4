/*
 * Sends a single inventory ID and receives a bool, isUpdated. Each message serializes its base
 * members first and its own field last, and reads them in that same order.
 */
#pragma warning disable 108, 114

public class GSFRemoveMazeItemSvc : GSFClientService
{
	public GSFRemoveMazeItemSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID inventoryID;

	public GSFRequest(GSFOID inventoryID)
	{
		this.inventoryID = inventoryID;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(inventoryID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	/// <summary>
	/// This holds false until DeserializeMembers runs, since that is the default for a bool field.
	/// The response's serialized form is its base members followed by this one value.
	/// </summary>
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
