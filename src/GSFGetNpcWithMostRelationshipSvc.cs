/*
 * Sends a request with no fields of its own and receives a single GSFNPC in
 * npcWithMostRelationship. Both inner classes derive from the GSFUserService request and response
 * types, so their base fields come from GSFUserService.
 */
using System.Xml.Serialization;

public class GSFGetNpcWithMostRelationshipSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNpcWithMostRelationshipSvc() : base() {
	}

	#endregion

	#region Inner Classes

	/// <summary>
	/// No serialization overrides, so only the GSFUserService.GSFRequest fields are written.
	/// </summary>
	public class GSFRequest : GSFUserService.GSFRequest {
		#region Constructor Methods

		public GSFRequest() : base() {
		} // constructor

		#endregion
	} // GSFRequest

	public class GSFResponse : GSFUserService.GSFResponse {
		public GSFNPC npcWithMostRelationship;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
			base.SerializeMembers(protocol, output);
            output.Write(npcWithMostRelationship);
		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input)
        {
			base.DeserializeMembers(protocol, input);
            // One object rather than a list; the cast to GSFNPC passes null through and throws
            // InvalidCastException for other types.
            npcWithMostRelationship = (GSFNPC)input.ReadObject(typeof(GSFNPC));
		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNpcWithMostRelationshipSvc
