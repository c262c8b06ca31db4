/*
 * Fetches pending events for a receiving player. The request sends that player's identifier and
 * the response returns a list of player events. Each class runs its base serialization first, then
 * its single field, and reading mirrors that order.
 */
using System.Collections.Generic;

public class GSFGetPendingEventsSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID receiverPlayerID;

        public GSFRequest(GSFOID receiverPlayerID) {
            this.receiverPlayerID = receiverPlayerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // Written after the base members. DeserializeMembers reads it at the same position, so
            // changes must be made to both methods together.
            output.Write(this.receiverPlayerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.receiverPlayerID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerEvent> pendingEvents;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.pendingEvents);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.pendingEvents = input.ReadObjectList<GSFPlayerEvent>();
        }
    }
    #endregion
}
