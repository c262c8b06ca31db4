/*
 * Defines the messages for a call with an empty request whose response returns a list of item
 * categories.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GSFGetItemCategoriesSvc : GSFClientService
{
		public class GSFRequest : GSFClientService.GSFRequest
		{

				/// <summary>
				/// Has no fields and no serialization overrides, so only the base request members
				/// are written.
				/// </summary>
				public GSFRequest ()
				{

				}

		}

		public class GSFResponse : GSFClientService.GSFResponse
		{
				public List<GSFItemCategory> itemCategories;

				public GSFResponse ()
				{

				}

				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (itemCategories);
				}

				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						itemCategories = input.ReadObjectList<GSFItemCategory> ();
				}
		}
}
