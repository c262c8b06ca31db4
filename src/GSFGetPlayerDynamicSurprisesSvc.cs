/*
 * Pages through a player's dynamic surprises. The request sends a limit and an offset, and the
 * response returns a list of surprise records. Base members are handled first in both directions,
 * then each class's own fields.
 */
using System.Collections.Generic;

public class GSFGetPlayerDynamicSurprisesSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// These are plain ints that the constructor requires, so unlike the nullable paging fields
        /// in the chat services they always carry a value.
        /// </summary>
        public int limit;
        public int offset;

        public GSFRequest(int limit, int offset) {
            this.limit = limit;
            this.offset = offset;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // limit is written before offset. Both are plain ints read with ReadInt, so swapping
            // the order on one side would silently exchange them.
            output.Write(this.limit);
            output.Write(this.offset);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.limit = input.ReadInt();
            this.offset = input.ReadInt();
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerDynamicSurprise> playerDynamicSurprises;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerDynamicSurprises);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerDynamicSurprises = input.ReadObjectList<GSFPlayerDynamicSurprise>();
        }
    }
    #endregion
}
