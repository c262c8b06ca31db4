/*
 * Sends a notificationCategoryID (GSFOID) and receives a List<GSFPlayerNotification>. The request
 * writes the id after the base request fields and the response writes the list after the base
 * response fields, and each DeserializeMembers reads its value back from the same position after
 * calling its base.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetNotificationsSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNotificationsSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID notificationCategoryID;

		#region Constructor Methods

		/// <summary>
		/// Stores the id as given; the constructor does no validation.
		/// </summary>
		public GSFRequest(GSFOID notificationCategoryID) : base() {
            this.notificationCategoryID = notificationCategoryID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			// The one value this request adds, written directly after the base fields.
			output.Write(notificationCategoryID);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// A null result stays null through the cast; any non-GSFOID object throws
			// InvalidCastException.
			notificationCategoryID = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		/// <summary>
		/// Declared as a list, so a response may hold zero, one or several notifications.
		/// </summary>
		public List<GSFPlayerNotification> playerNotifications;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playerNotifications);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// Mirrors output.Write(playerNotifications) and replaces any earlier value of the
			// field.
			playerNotifications = input.ReadObjectList<GSFPlayerNotification>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNotificationsSvc
