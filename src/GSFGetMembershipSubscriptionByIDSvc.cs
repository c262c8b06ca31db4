/*
 * Sends one GSFOID, membershipSubscriptionID, and receives a List<GSFMembershipSubscription>
 * rather than a single object. Both inner classes write their own field after the base fields and
 * read it back in the same position.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetMembershipSubscriptionByIDSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetMembershipSubscriptionByIDSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID membershipSubscriptionID;

		#region Constructor Methods

		public GSFRequest(GSFOID membershipSubscriptionID) : base() {
            this.membershipSubscriptionID = membershipSubscriptionID;
		} // constructor

		#endregion

		#region Common Methods
        
        #region Serialization/Deserialization methods

        /// <summary>
        /// The base fields are written before membershipSubscriptionID, matching
        /// DeserializeMembers, which also calls its base first.
        /// </summary>
        public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
			base.SerializeMembers(protocol, output);

			output.Write(membershipSubscriptionID);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

            // A null result from ReadObject stays null through the cast; an object of another type
            // throws InvalidCastException.
            membershipSubscriptionID = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		/// <summary>
		/// Declared as a list although the request names one id, so code reading it has to cope
		/// with zero, one or several entries.
		/// </summary>
		public List<GSFMembershipSubscription> membershipSubscriptions;

		#region Common Methods

		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
            output.Write(membershipSubscriptions);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

            // Mirrors output.Write(membershipSubscriptions) and replaces any earlier value of the
            // field.
            membershipSubscriptions = input.ReadObjectList<GSFMembershipSubscription>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetMembershipSubscriptionByIDSvc
