/*
 * Defines the wire messages for a gift-request call. The request carries a player id, a list of
 * gift ids, an optional action code and an expiry in seconds. The response carries a relationship
 * point count. Each message writes its base fields first and then its own fields in a fixed order,
 * and reads them back in that same order, so the two methods must change together.
 */
using System;
using System.Collections.Generic;

public class GSFManageGiftRequestSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerID;
		public List<GSFOID> playerGiftIDs;
		/// <summary>
		/// Nullable, so the call can be sent without an action code; on the way back it is read
		/// through ReadObject with typeof(Nullable&lt;int&gt;) rather than ReadInt.
		/// </summary>
		public Nullable<int> action;
		public int expirySeconds;
		
		public GSFRequest(GSFOID playerID, List<GSFOID> playerGiftIDs, Nullable<int> action, int expirySeconds)
		{
			this.playerID = playerID;
			this.playerGiftIDs = playerGiftIDs;
			this.action = action;
			this.expirySeconds = expirySeconds;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerID);
			output.Write(playerGiftIDs);
			output.Write(action);
			output.Write(expirySeconds);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerGiftIDs = input.ReadObjectList<GSFOID>();
			action = (Nullable<int>)input.ReadObject(typeof(Nullable<int>));
			expirySeconds = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public int npcRelationshipPoints;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(npcRelationshipPoints);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			npcRelationshipPoints = input.ReadInt();
		}
	}
	
}
