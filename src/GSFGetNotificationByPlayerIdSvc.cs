/*
 * Sends a request with no fields beyond the base request and receives a
 * List<GSFPlayerNotification>. GSFResponse adds that one list after the base response fields, and
 * its DeserializeMembers reads it back from the same place.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetNotificationByPlayerIdSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNotificationByPlayerIdSvc() : base() {
	}

	#endregion

	#region Inner Classes

	/// <summary>
	/// No serialization overrides, so this request's wire content is whatever
	/// GSFClientService.GSFRequest writes.
	/// </summary>
	public class GSFRequest : GSFClientService.GSFRequest {
		#region Constructor Methods

		public GSFRequest() : base() {
		} // constructor

		#endregion
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public List<GSFPlayerNotification> playerNotifications;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playerNotifications);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Reads the list from the position output.Write(playerNotifications) put it, directly
			// after the base response fields.
			playerNotifications = input.ReadObjectList<GSFPlayerNotification>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNotificationByPlayerIdSvc
