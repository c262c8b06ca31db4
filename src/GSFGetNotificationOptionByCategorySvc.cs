/*
 * Sends a notificationCategoryID (GSFOID) and receives a single GSFPlayerNotificationOption, not a
 * list. Request and response each write their one field after the base class's fields and read it
 * back from that same position.
 */
using System.Xml.Serialization;

public class GSFGetNotificationOptionByCategorySvc : GSFClientService
{				// This is used by Client to send a service request to the server

    #region Constructor Method

    public GSFGetNotificationOptionByCategorySvc() : base()
    {
    }

    #endregion

    #region Inner Classes

    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The only field this request adds; it is written with output.Write and read back with
        /// ReadObject(typeof(GSFOID)).
        /// </summary>
        public GSFOID notificationCategoryID;

		#region Constructor Methods

		public GSFRequest(GSFOID notificationCategoryID) : base() {
            this.notificationCategoryID = notificationCategoryID;
		} // constructor

		#endregion

		#region Common Methods


        #region Serialization/Deserialization methods

        public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
            base.SerializeMembers(protocol, output);
            // Written after the base fields; moving this call before base.SerializeMembers would
            // put the id ahead of data that DeserializeMembers expects first.
            output.Write(notificationCategoryID);

		} // SerializeMembers

        public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input)
        {
			base.DeserializeMembers(protocol, input);
            // The base read must come first, as in SerializeMembers, or the id would be taken from
            // the bytes of the base fields.
            notificationCategoryID = (GSFOID)input.ReadObject(typeof(GSFOID));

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

			// The cast passes a null result through as null and throws InvalidCastException for an
			// object of any other type.
			playerNotificationOption = (GSFPlayerNotificationOption)input.ReadObject(typeof(GSFPlayerNotificationOption));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNotificationOptionByCategorySvc
