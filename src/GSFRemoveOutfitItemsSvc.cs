/*
 * Sends an outfit ID with a list of inventory IDs and receives a bool, isUpdated. The list is
 * written after the outfit ID and read back with ReadObjectList of GSFOID, and both messages put
 * their base members first.
 */
using System.Collections.Generic;

#pragma warning disable 108, 114

public class GSFRemoveOutfitItemsSvc : GSFClientService
{
	public GSFRemoveOutfitItemsSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public GSFOID playerAvatarOutfitId;
	/// <summary>
	/// The constructor stores the list reference as given rather than a copy, so any changes a
	/// caller makes to that list before serialization are what get written.
	/// </summary>
	public List<GSFOID> inventoryIds;

	public GSFRequest(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds)
	{
		this.playerAvatarOutfitId = playerAvatarOutfitId;
		this.inventoryIds = inventoryIds;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerAvatarOutfitId);
		output.Write(inventoryIds);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerAvatarOutfitId = (GSFOID)input.ReadObject(typeof(GSFOID));
		inventoryIds = input.ReadObjectList<GSFOID>();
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
