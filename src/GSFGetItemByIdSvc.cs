/*
 * Defines the messages for fetching one item. The request carries the item's object ID and the
 * response carries the item, and each is written and read after its base members.
 */
using UnityEngine;

public class GSFGetItemByIdSvc : GSFClientService
{
		public class GSFRequest : GSFClientService.GSFRequest
		{
				public GSFOID itemID;

				public GSFRequest (GSFOID itemID)
				{
						this.itemID = itemID;
				}

				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (itemID);
				}

				/// <summary>
				/// Reads the ID back as a typed object, matching the single Write in
				/// SerializeMembers. A new field must be added at the same position on both sides.
				/// </summary>
				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						itemID = (GSFOID)input.ReadObject (typeof(GSFOID));
				}

		}

		public class GSFResponse : GSFClientService.GSFResponse
		{
				public GSFItem item;

				public GSFResponse ()
				{

				}

				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (item);
				}

				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						item = (GSFItem)input.ReadObject (typeof(GSFItem));
				}
		}
}
