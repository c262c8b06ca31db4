/*
 * Requests the items of a store, using a category ID, an integer flags value and a completion
 * event name, and receives a list of store items. On both write and read, the request's four
 * fields follow the base members in declaration order. The response carries only the item list.
 */
using System.Collections.Generic;

public class GSFGetStoreItemsSvc : GSFClientService
{
	/// <summary>
	/// Filter declares a single named value inside this service class.
	/// </summary>
	public enum Filter { ALL_WITH_ASSETS = 8 }
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID storeID;
		public GSFOID categoryID;
		/// <summary>
		/// Sent as a raw int via Write and ReadInt, with no conversion to or from Filter here, so
		/// whatever bits the caller sets pass through unchanged.
		/// </summary>
		public int flags;
		public string completionEventName;
		public GSFRequest(GSFOID storeID, GSFOID categoryID, int flags, string completionEventName)
		{
			this.storeID = storeID;
			this.categoryID = categoryID;
			this.flags = flags;
			this.completionEventName = completionEventName;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.storeID);
			output.Write(this.categoryID);
			output.Write(this.flags);
			output.Write(this.completionEventName);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.categoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.flags = input.ReadInt();
			this.completionEventName = input.ReadString();
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFStoreItem> storeItems;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.storeItems);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.storeItems = input.ReadObjectList<GSFStoreItem>();
		}
	}
}
