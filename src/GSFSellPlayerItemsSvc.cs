/*
 * Sends a store ID and a list of inventory IDs, and receives an integer result plus four lists:
 * player items and build objects, each split into returned and purchased groups. Each list is
 * written as a whole collection and read back with ReadObjectList of its element type, so the
 * field's declared element type decides how its bytes are read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// Sell player items.
/// </summary>
public class GSFSellPlayerItemsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID storeID;
		public List<GSFOID> inventoryIDS;

		public GSFRequest(GSFOID storeID, List<GSFOID> inventoryIDS)
		{
			this.storeID = storeID;
			this.inventoryIDS = inventoryIDS;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(storeID);
			output.Write(inventoryIDS);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			inventoryIDS = input.ReadObjectList<GSFOID>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public int purchaseResponse;
		public List<GSFPlayerItem> returnedPlayerItems;
		public List<GSFPlayerItem> purchasedPlayerItems;
		public List<GSFPlayerBuildObject> returnedPlayerBuildObjects;
		public List<GSFPlayerBuildObject> purchasedPlayerBuildObjects;

		/// <summary>
		/// The five fields go out in declaration order. The two GSFPlayerItem lists share a type,
		/// and so do the two GSFPlayerBuildObject lists, so a read order that differs from this one
		/// would exchange returned and purchased contents without any type error.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(purchaseResponse);
			output.Write(returnedPlayerItems);
			output.Write(purchasedPlayerItems);
			output.Write(returnedPlayerBuildObjects);
			output.Write(purchasedPlayerBuildObjects);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			purchaseResponse = input.ReadInt();
			returnedPlayerItems = input.ReadObjectList<GSFPlayerItem>();
			purchasedPlayerItems = input.ReadObjectList<GSFPlayerItem>();
			returnedPlayerBuildObjects = input.ReadObjectList<GSFPlayerBuildObject>();
			purchasedPlayerBuildObjects = input.ReadObjectList<GSFPlayerBuildObject>();
		}
	}
}
