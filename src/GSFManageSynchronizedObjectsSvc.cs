/*
 * Request and response for managing synchronized objects tied to a quest and a location. The
 * request carries three ids, a list of synchronizable objects and a short action code, and the
 * response returns a list of the same object type. The class constants list action codes as
 * shorts, the same type as the request's action field.
 */
using System.Collections.Generic;

public class GSFManageSynchronizedObjectsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerQuestID;
		public GSFOID questID;
		public GSFOID locationID;
		public List<GSFSynchronizableObject> synchObjects;
		public short action;
		
		public GSFRequest(GSFOID playerQuestID, GSFOID questID, GSFOID locationID, List<GSFSynchronizableObject> synchObjects, short action)
		{
			this.playerQuestID = playerQuestID;
			this.questID = questID;
			this.locationID = locationID;
			this.synchObjects = synchObjects;
			this.action = action;
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerQuestID);
			output.Write(questID);
			output.Write(locationID);
			output.Write(synchObjects);
			output.Write(action);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
			questID = (GSFOID)input.ReadObject(typeof(GSFOID));
			locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
			synchObjects = input.ReadObjectList<GSFSynchronizableObject>();
			// ReadShort pairs with the short written for action; widening the field to int on one
			// side only would shift every later read in the stream.
			action = input.ReadShort();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFSynchronizableObject> synchObjects;
		
		public GSFResponse()
			: base()
		{
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(synchObjects);
		}
		
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			synchObjects = input.ReadObjectList<GSFSynchronizableObject>();
		}
	}
	/// <summary>
	/// Codes 1 to 4 cover register, update, get and remove, and codes 5 to 8 repeat those four
	/// operations for trade objects.
	/// </summary>
	public const short ACTION_REGISTER_OBJECTS = 1;
	public const short ACTION_UPDATE_OBJECTS = 2;
	public const short ACTION_GET_OBJECTS = 3;
	public const short ACTION_REMOVE_OBJECTS = 4;
	public const short ACTION_ADD_TRADE_OBJECTS = 5;
	public const short ACTION_UPDATE_TRADE_OBJECTS = 6;
	public const short ACTION_GET_TRADE_OBJECTS = 7;
	public const short ACTION_REMOVE_TRADE_OBJECTS = 8;
}
