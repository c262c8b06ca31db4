/*
 * Requests attachment items by the sender's identifier. The request sends the sender and the
 * response returns a list of player items. Each class serializes the base members before its own
 * field and deserializes in that order.
 */
using System.Collections.Generic;

public class GSFGetPlayerAttachmentItemsBySenderIDSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID senderID;

        public GSFRequest(GSFOID senderID) {
            this.senderID = senderID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // DeserializeMembers reads this back at the same position and casts it from object to
            // GSFOID.
            output.Write(this.senderID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.senderID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerItem> playerItems;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerItems);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // Uses the same element type, GSFPlayerItem, that the outfit-items service returns.
            this.playerItems = input.ReadObjectList<GSFPlayerItem>();
        }
    }
    #endregion
}
