/// <summary>
/// Sends an event identifier, a list of receiving players and two object identifiers, and gets back
/// a map from string keys to lists of identifiers. The request writes its four fields after the
/// base ones, and the response is a single dictionary read through ReadObjectDictionary.
/// </summary>
public class GSFRequestEventSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID eventID;
		/// <summary>
		/// One request can name several receivers in this single list.
		/// </summary>
		public System.Collections.Generic.List<GSFOID> receiverPlayerIDs;
		public GSFOID eventObjectID;
		public GSFOID targetObjectID;

		public GSFRequest(GSFOID eventID, System.Collections.Generic.List<GSFOID> receiverPlayerIDs, GSFOID eventObjectID, GSFOID targetObjectID)
		{
			this.eventID = eventID;
			this.receiverPlayerIDs = receiverPlayerIDs;
			this.eventObjectID = eventObjectID;
			this.targetObjectID = targetObjectID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(eventID);
			output.Write(receiverPlayerIDs);
			output.Write(eventObjectID);
			output.Write(targetObjectID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			eventID = (GSFOID)input.ReadObject(typeof(GSFOID));
			receiverPlayerIDs = input.ReadObjectList<GSFOID>();
			eventObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
			targetObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Keyed by string rather than GSFOID; each value is a whole list, so one key can map to
		/// several identifiers.
		/// </summary>
		public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GSFOID>> playerIDAndPlayerEventIDsMap;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerIDAndPlayerEventIDsMap);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// The type argument names only the value type; keys come back as strings, matching the
			// declared field type.
			playerIDAndPlayerEventIDsMap = input.ReadObjectDictionary<System.Collections.Generic.List<GSFOID>>();
		}
	}
}
