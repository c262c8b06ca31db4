/*
 * Sends a String sku and receives a GSFOID objectID followed by a GSFAssetContainer. Each inner
 * class writes its values after the base class's fields and reads them back in the same order, so
 * the request and response layouts are purely positional.
 */
using System;
using System.Xml.Serialization;

public class GSFGetObjectFromSKUSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetObjectFromSKUSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
        public String sku;

		#region Constructor Methods

		public GSFRequest(String sku) : base() {
            // Stores the string as given; an empty or null sku is not rejected here.
            this.sku = sku;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			// Written with the String overload and read back with ReadString, so both sides must
			// keep it a string.
			output.Write(sku);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			sku = input.ReadString();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFOID objectID;
		public GSFAssetContainer assetContainer;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			// objectID goes before assetContainer, and DeserializeMembers reads them in that
			// order.
			output.Write(objectID);
			output.Write(assetContainer);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Each read is cast to its field type; a null result passes through, and an object of
			// the wrong type throws InvalidCastException, which would also happen if the two reads
			// were swapped.
			objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
			assetContainer = (GSFAssetContainer)input.ReadObject(typeof(GSFAssetContainer));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetObjectFromSKUSvc
