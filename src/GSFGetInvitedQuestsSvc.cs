/*
 * Defines the messages for a service call whose request has no fields of its own and whose
 * response returns a list of player quest IDs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GSFGetInvitedQuestsSvc : GSFClientService
{
		public class GSFRequest : GSFClientService.GSFRequest
		{

				public GSFRequest ()
				{

				}

		}

		public class GSFResponse : GSFClientService.GSFResponse
		{
				/// <summary>
				/// DeserializeMembers fills this from a list that is read right after the base
				/// members.
				/// </summary>
				public List<GSFOID> playerQuestIDs;

				public GSFResponse ()
				{

				}

				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (playerQuestIDs);
				}

				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						playerQuestIDs = input.ReadObjectList<GSFOID> ();
				}
		}
}
