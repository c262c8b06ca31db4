/*
 * Sends an Int16 adoptionNumber and receives a List<GSFOID> in objectIDs. Each inner class writes
 * its value after the base class's fields and reads it back from the same position.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetObjectIdsByAdoptionNumberSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetObjectIdsByAdoptionNumberSvc() : base() {
	}

	#endregion 

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		/// <summary>
		/// Int16 limits the number to -32768 through 32767, and DeserializeMembers reads it back
		/// with ReadShort.
		/// </summary>
		public Int16 adoptionNumber;

		#region Constructor Methods

		public GSFRequest(Int16 adoptionNumber) : base() {
            this.adoptionNumber = adoptionNumber;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			// The one value this request adds, placed directly after the base fields.
			output.Write(adoptionNumber);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// ReadShort pairs with the Int16 field; reading it with ReadInt instead would consume
			// a different number of bytes and misalign anything read later.
			adoptionNumber = input.ReadShort();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		/// <summary>
		/// A list, so a single adoption number may map to zero, one or several ids.
		/// </summary>
		public List<GSFOID> objectIDs;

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
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetObjectIdsByAdoptionNumberSvc
