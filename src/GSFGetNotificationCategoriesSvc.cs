/*
 * Sends a request with no fields of its own and receives a List<GSFNotificationCategory> in
 * notificationCategories. Only the response overrides serialization, adding its one list after the
 * base response fields and reading it back from the same place.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetNotificationCategoriesSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNotificationCategoriesSvc() : base() {
	}

	#endregion

	#region Inner Classes

	/// <summary>
	/// Adds nothing to the base request and overrides neither serialization method, so its wire
	/// form is that of GSFClientService.GSFRequest alone.
	/// </summary>
	public class GSFRequest : GSFClientService.GSFRequest {
		#region Constructor Methods

		public GSFRequest() : base() {
		} // constructor

		#endregion
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFNotificationCategory> notificationCategories;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(notificationCategories);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Reads the one list written by SerializeMembers after the base response fields.
			notificationCategories = input.ReadObjectList<GSFNotificationCategory>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNotificationCategoriesSvc
