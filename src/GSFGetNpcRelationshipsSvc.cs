/*
 * Sends one zoneID (GSFOID) and receives a List<GSFNpcRelationship> in relationships. The inner
 * classes derive from GSFUserService.GSFRequest and GSFUserService.GSFResponse, so their base
 * fields are those of GSFUserService, while the outer class derives from GSFClientService. Each
 * class writes its value after the base fields and reads it back from the same position.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetNpcRelationshipsSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNpcRelationshipsSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFUserService.GSFRequest {
        public GSFOID zoneID;
		#region Constructor Methods

        public GSFRequest(GSFOID zoneID) : base() {
            // Stores the zone id as given; no check is made.
            this.zoneID = zoneID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
			base.SerializeMembers(protocol, output);
            output.Write(zoneID);
		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input)
        {
			base.DeserializeMembers(protocol, input);
            // A null result stays null through the cast; any other type throws
            // InvalidCastException.
            zoneID = (GSFOID)input.ReadObject(typeof(GSFOID));
		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFUserService.GSFResponse {
		public List<GSFNpcRelationship> relationships;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(relationships);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Mirrors output.Write(relationships) and replaces any earlier value of the field.
			relationships = input.ReadObjectList<GSFNpcRelationship>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNpcRelationshipsSvc
