/*
 * Sends one npcID (GSFOID) and receives two lists of GSFPlayerGift, giftsAdded and then giftsSent.
 * Each inner class writes its fields after the base class's fields and reads them back in the same
 * order.
 */
using System.Xml.Serialization;
using System.Collections.Generic;

public class GSFGetNpcGiftsSvc : GSFClientService {				// This is used by Client to send a service request to the server

	#region Constructor Method

	public GSFGetNpcGiftsSvc() : base() {
	}

	#endregion

	#region Inner Classes

	public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID npcID;

		#region Constructor Methods

        public GSFRequest(GSFOID npcID)
            : base()
        {
            // Stores the id as given, with no null check.
            this.npcID = npcID;
		} // constructor

		#endregion

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output)
        {
			base.SerializeMembers(protocol, output);
            output.Write(npcID);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input)
        {
			base.DeserializeMembers(protocol, input);
            // The base read comes first to match SerializeMembers; the cast to GSFOID passes null
            // through and throws InvalidCastException for other types.
            npcID = (GSFOID)input.ReadObject(typeof(GSFOID));

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFRequest

	public class GSFResponse : GSFClientService.GSFResponse {
		/// <summary>
		/// giftsAdded and giftsSent share one element type, so the stream cannot tell them apart;
		/// their meaning rests only on the order of the two Write and ReadObjectList calls.
		/// </summary>
		public List<GSFPlayerGift> giftsAdded;
		public List<GSFPlayerGift> giftsSent;

		#region Common Methods


		#region Serialization/Deserialization methods

		public override void SerializeMembers(GSFIProtocolOutput.ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers(protocol, output);
			output.Write(giftsAdded);
        	output.Write(giftsSent);

		} // SerializeMembers

		public override void DeserializeMembers(GSFIProtocolInput.ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers(protocol, input);

            // giftsAdded is read first because it was written first; swapping only one pair of
            // calls would swap the two lists without any error.
            giftsAdded = input.ReadObjectList<GSFPlayerGift>();
            giftsSent = input.ReadObjectList<GSFPlayerGift>();

		} // Deserialize

		#endregion // Serial

		#endregion // Common
	} // GSFResponse

	#endregion // InnerClasses
} // GSFGetNpcGiftsSvc
