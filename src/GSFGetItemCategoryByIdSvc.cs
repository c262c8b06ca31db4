/*
 * Defines the messages for fetching one item category by its object ID: the request sends the ID
 * and the response returns the category.
 */
using UnityEngine;

public class GSFGetItemCategoryByIdSvc : GSFClientService
{
		public class GSFRequest : GSFClientService.GSFRequest
		{
				public GSFOID itemCategoryID;

				public GSFRequest (GSFOID itemCategoryID)
				{
						this.itemCategoryID = itemCategoryID;
				}

				/// <summary>
				/// Base members go first, and DeserializeMembers also calls base first, so the
				/// reader finds the ID right after them.
				/// </summary>
				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (itemCategoryID);
				}

				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						itemCategoryID = (GSFOID)input.ReadObject (typeof(GSFOID));
				}

		}

		public class GSFResponse : GSFClientService.GSFResponse
		{
				public GSFItemCategory itemCategory;

				public GSFResponse ()
				{

				}

				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (itemCategory);
				}

				/// <summary>
				/// Casts the object read for GSFItemCategory back to that type, mirroring the
				/// single Write in SerializeMembers.
				/// </summary>
				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						itemCategory = (GSFItemCategory)input.ReadObject (typeof(GSFItemCategory));
				}
		}
}
