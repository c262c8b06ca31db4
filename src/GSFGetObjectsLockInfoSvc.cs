/*
 * Sends a List<GSFOID> and receives a Dictionary<String, bool> in objectMap. The request writes
 * its list after the base request fields and the response writes its dictionary after the base
 * response fields, and each DeserializeMembers reads its value back from the same place.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetObjectsLockInfoSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetObjectsLockInfoSvc() : base() {
	}

	#endregion // Constructor

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public List<GSFOID> objectIDs;

		#region Constructor Methods

		public GSFRequest(List<GSFOID> objectIDs) : base() {
            // Assigns the caller's list reference without copying it, so later changes to that
            // list by the caller show up in the request.
            this.objectIDs = objectIDs;
		} // constructor

		#endregion 

		#region Common Methods

		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(objectIDs);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Mirrors output.Write(objectIDs) and replaces any earlier value of the field.
			objectIDs = input.ReadObjectList<GSFOID>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// Keyed by String, not GSFOID, so lookups need string keys rather than the GSFOID values
        /// sent in the request.
        /// </summary>
        public Dictionary<String, bool> objectMap;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(objectMap);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

            // ReadValueDictionary<bool> is named with the value type only; the String key type
            // comes from the field's declaration.
            objectMap = input.ReadValueDictionary<bool>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetObjectsLockInfoSvc
