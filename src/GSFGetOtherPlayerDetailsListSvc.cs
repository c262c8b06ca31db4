/*
 * Pairs a request holding a list of player identifiers with a response holding a list of detail
 * records, for fetching several other players' details at once. Each message writes its inherited
 * fields through the base call and then its own list, and its reader consumes them in that order.
 */
using System.Collections.Generic;

public class GSFGetOtherPlayerDetailsListSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public List<GSFOID> playerIDs;

        public GSFRequest(List<GSFOID> playerIDs) {
            this.playerIDs = playerIDs;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // The list follows the base fields, and DeserializeMembers reads it back at the same
            // position, so the two methods must be changed together.
            output.Write(this.playerIDs);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerIDs = input.ReadObjectList<GSFOID>();
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFOtherPlayerDetails> playerDetailsList;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerDetailsList);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerDetailsList = input.ReadObjectList<GSFOtherPlayerDetails>();
        }
    }
    #endregion
}
