/*
 * Looks up one GSFPlayerNotification by a GSFOID. The request carries playerNotificationID and the
 * response carries playerNotification, each written after its base class's fields and read back
 * from the same position. The response holds one object, not a list, so it is read with ReadObject
 * and a cast.
 */
using System.Xml.Serialization;

public class GSFGetNotificationByPlayerNotificationIdSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNotificationByPlayerNotificationIdSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerNotificationID;

		#region Constructor Methods

		/// <summary>
		/// Stores the id as given; the constructor does no validation.
		/// </summary>
		public GSFRequest(GSFOID playerNotificationID) : base() {
            this.playerNotificationID = playerNotificationID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			output.Write(playerNotificationID);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// A null result from ReadObject stays null through the cast; any object other than a
			// GSFOID would throw InvalidCastException.
			playerNotificationID = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFPlayerNotification playerNotification;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playerNotification);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// The cast to GSFPlayerNotification likewise passes null through and rejects other
			// types with InvalidCastException.
			playerNotification = (GSFPlayerNotification)input.ReadObject(typeof(GSFPlayerNotification));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNotificationByPlayerNotificationIdSvc
