/*
 * Defines two request and response pairs for selling through the shared protocol layer. The first
 * pair sends a store ID and an item ID and gets back a store item plus an integer sell result. The
 * second pair sends a single item ID and gets back a long sell price. In every class, the fields
 * are written after the base members and read back in the same order, so each write method and its
 * read method must change together.
 */
using System.Data.Common;

/// <summary>
/// Sell objects.
/// </summary>
public class GSFSellItemInfoSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID storeID;
		public GSFOID itemID;

		public GSFRequest(GSFOID storeID, GSFOID itemID)
		{
			this.storeID = storeID;
			this.itemID = itemID;
		}

		/// <summary>
		/// The wire layout is base members, then storeID, then itemID. Both fields are GSFOIDs, so
		/// swapping the order on only one side would silently exchange store and item.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(storeID);
			output.Write(itemID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			itemID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFStoreItem storeItem;
		/// <summary>
		/// The result is carried as a plain int, read with ReadInt, and has no mapping to named
		/// values here.
		/// </summary>
		public int sellResponse;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(storeItem);
			output.Write(sellResponse);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			storeItem = (GSFStoreItem)input.ReadObject(typeof(GSFStoreItem));
			sellResponse = input.ReadInt();
		}
	}
}

/// <summary>
/// Sell player item.
/// </summary>
public class GSFSellItemSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID itemID;

		public GSFRequest(GSFOID itemID)
		{
			this.itemID = itemID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(itemID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			itemID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// The price travels as a 64-bit value and is read back with ReadLong, so changing its type
		/// on one side alone would change how many bytes are read.
		/// </summary>
		public long sellPrice;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(sellPrice);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			sellPrice = input.ReadLong();
		}
	}
}
