/*
 * Looks up one GSFPlayerNotificationOption by the GSFOID playerNotificationOptionID. The request
 * writes the id after the base request fields and the response writes the option after the base
 * response fields. Both DeserializeMembers methods call their base first and then read one object,
 * matching the order of their SerializeMembers.
 */
using System.Xml.Serialization;

public class GSFGetNotificationOptionByPlayerNotificationOptionIdSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNotificationOptionByPlayerNotificationOptionIdSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID playerNotificationOptionID;

		#region Constructor Methods

		/// <summary>
		/// Stores the id as given; no null or validity check is made.
		/// </summary>
		public GSFRequest(GSFOID playerNotificationOptionID) : base() {
            this.playerNotificationOptionID = playerNotificationOptionID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			// The only value this request adds, placed directly after the base fields.
			output.Write(playerNotificationOptionID);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// A null result stays null through the cast; an object of another type throws
			// InvalidCastException.
			playerNotificationOptionID = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFPlayerNotificationOption playerNotificationOption;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(playerNotificationOption);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			// One object rather than a list, so it is read with ReadObject and
			// typeof(GSFPlayerNotificationOption), then cast.
			playerNotificationOption = (GSFPlayerNotificationOption)input.ReadObject(typeof(GSFPlayerNotificationOption));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNotificationOptionByPlayerNotificationOptionIdSvc
