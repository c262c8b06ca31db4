/*
 * Fetches gifts for a given action and target player. The request sends an int action and the
 * target player's identifier, and the response returns a list of gift records. Each class writes
 * its base members first, then its own fields, and reads them back in the same order.
 */
using System.Collections.Generic;

public class GSFGetPlayerGiftsSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public int action;
        public GSFOID toPlayerID;

        public GSFRequest(int action, GSFOID toPlayerID) {
            this.action = action;
            this.toPlayerID = toPlayerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // The int action comes first and is read with ReadInt, then the identifier is read
            // through ReadObject. The two use different read calls, so their order and types must
            // match on both sides.
            output.Write(this.action);
            output.Write(this.toPlayerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.action = input.ReadInt();
            this.toPlayerID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerGift> playerGifts;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerGifts);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerGifts = input.ReadObjectList<GSFPlayerGift>();
        }
    }
    #endregion
}
