/*
 * Sends two object IDs, a player bookmark ID and a bookmark object ID, and receives a bool,
 * isRemoved. Each message writes its base members ahead of its own fields and reads them in the
 * same order.
 */
#pragma warning disable 108, 114

public class GSFRemoveBookmarkSvc : GSFClientService
{
	public GSFRemoveBookmarkSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerBookmarkID;
	/// <summary>
	/// Both IDs are GSFOID, so their order (playerBookmarkID, then bookmarkObjectID) must match in
	/// both methods or the values would swap silently.
	/// </summary>
	public GSFOID bookmarkObjectID;

	public GSFRequest(GSFOID playerBookmarkID, GSFOID bookmarkObjectID)
	{
		this.playerBookmarkID = playerBookmarkID;
		this.bookmarkObjectID = bookmarkObjectID;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerBookmarkID);
		output.Write(bookmarkObjectID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerBookmarkID = (GSFOID)input.ReadObject(typeof(GSFOID));
		bookmarkObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	/// <summary>
	/// This is false on a fresh response, the bool default, until DeserializeMembers reads it.
	/// </summary>
	public bool isRemoved;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(isRemoved);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		isRemoved = input.ReadBool();
	}
}
#endregion
}
