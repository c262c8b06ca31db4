/// <summary>
/// Sends a player identifier, a list of inventory identifiers and a container identifier, in that
/// fixed order, and gets back only base-class response fields.
/// </summary>
public class GSFRemoveUserStoreItemsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerID;
		public System.Collections.Generic.List<GSFOID> inventoryIDs;
		public GSFOID playerContainerID;

		public GSFRequest(GSFOID playerID, System.Collections.Generic.List<GSFOID> inventoryIDs, GSFOID playerContainerID)
		{
			this.playerID = playerID;
			this.inventoryIDs = inventoryIDs;
			this.playerContainerID = playerContainerID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerID);
			output.Write(inventoryIDs);
			output.Write(playerContainerID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			// Reads must follow the write order exactly: one object, one list, one object;
			// swapping playerID and playerContainerID here would silently assign each value to the
			// other field, since both are GSFOID.
			base.DeserializeMembers(protocol, input);
			playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			inventoryIDs = input.ReadObjectList<GSFOID>();
			playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
	}
}
