/*
 * Defines the request and response messages for one service call: the request carries three object
 * IDs (invitee, player quest, location), and the response returns a player quest, a location flag
 * and a list of synchronizable objects. Each message writes its base members first and then its
 * own fields, and it reads them back in exactly the same order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GSFGetInvitedPlayerQuestSvc : GSFClientService
{
		public class GSFRequest : GSFClientService.GSFRequest
		{
				public GSFOID inviteePlayerID;
				public GSFOID playerQuestID;
				public GSFOID locationID;

				public GSFRequest (GSFOID inviteePlayerID, GSFOID playerQuestID, GSFOID locationID)
				{
						this.inviteePlayerID = inviteePlayerID;
						this.playerQuestID = playerQuestID;
						this.locationID = locationID;
				}

				/// <summary>
				/// Writes the three IDs after the base members in the order invitee, quest,
				/// location. DeserializeMembers reads them in that same order, so reordering one
				/// side without the other would silently swap the IDs.
				/// </summary>
				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (inviteePlayerID);
						output.Write (playerQuestID);
						output.Write (locationID);
				}

				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						inviteePlayerID = (GSFOID)input.ReadObject (typeof(GSFOID));
						playerQuestID = (GSFOID)input.ReadObject (typeof(GSFOID));
						locationID = (GSFOID)input.ReadObject (typeof(GSFOID));
				}

		}

		public class GSFResponse : GSFClientService.GSFResponse
		{
				public GSFPlayerQuest playerQuest;
				public bool isLocation;
				public List<GSFSynchronizableObject> synchronizableObjects;

				public GSFResponse ()
				{

				}

				public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
				{
						base.SerializeMembers (protocol, output);
						output.Write (playerQuest);
						output.Write (isLocation);
						output.Write (synchronizableObjects);
				}

				/// <summary>
				/// Reads the fields in the order SerializeMembers writes them: object, then bool,
				/// then list. Any mismatch would misread every field that follows.
				/// </summary>
				public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
				{
						base.DeserializeMembers (protocol, input);
						playerQuest = (GSFPlayerQuest)input.ReadObject (typeof(GSFPlayerQuest));
						isLocation = input.ReadBool ();
						synchronizableObjects = input.ReadObjectList<GSFSynchronizableObject> ();
				}
		}
}
