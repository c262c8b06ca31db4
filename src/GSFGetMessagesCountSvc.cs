/*
 * Sends a request with no fields of its own and gets back two Int32 counters, friendRequestsCount
 * and then messagesCount. The inner classes derive from GSFService.GSFRequest and
 * GSFService.GSFResponse rather than the GSFClientService types, so their base fields come from
 * GSFService.
 */
using System;
using System.Xml.Serialization;

public class GSFGetMessagesCountSvc : GSFClientService
{				// This is used by Client to send a service request to the server

    #region Constructor Method

    public GSFGetMessagesCountSvc() : base()
    { }

    #endregion

	#region Inner Classes

	public class GSFRequest : GSFService.GSFRequest {
		#region Constructor Methods

		public GSFRequest() : base()
        { }

		#endregion

	} // GSFRequest

	public class GSFResponse : GSFService.GSFResponse {
		public Int32 friendRequestsCount;
		public Int32 messagesCount;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);

			// friendRequestsCount is written first and read by the first ReadInt below; swapping
			// either pair on its own would swap the two counts.
			output.Write(friendRequestsCount);
			output.Write(messagesCount);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

			friendRequestsCount = input.ReadInt();
			messagesCount = input.ReadInt();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetMessagesCountSvc
