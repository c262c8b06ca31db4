/*
 * Defines the messages for a call with an empty request whose response returns a list of item
 * category IDs, written and read after the base members.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GSFGetItemCategoryIdsSvc : GSFClientService
{
		public class GSFRequest : GSFClientService.GSFRequest
		{
				public GSFRequest ()
				{

				}

		}

		public class GSFResponse : GSFClientService.GSFResponse
		{
				public List<GSFOID> itemCategoryIDs;

				public GSFResponse ()
				{

				}

				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (itemCategoryIDs);
				}

				/// <summary>
				/// Reads the ID list at the position where SerializeMembers writes it, straight
				/// after the base members.
				/// </summary>
				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						itemCategoryIDs = input.ReadObjectList<GSFOID> ();
				}

		}
}
