/*
 * Pages through a player's chat history within an optional time window. The request carries a
 * start and end timestamp plus a page start and page size, all nullable, and the response returns
 * a list of chat records. Both classes serialize base members first and then their own fields in
 * declaration order, and DeserializeMembers must read them back in exactly that order.
 */
using System;
using System.Collections.Generic;

public class GSFGetPlayerChatHistorySvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public DateTime? startTS;
        public DateTime? endTS;
        public int? pageStart;
        public int? pageSize;

        public GSFRequest(DateTime? startTS, DateTime? endTS, int? pageStart, int? pageSize) {
            this.startTS = startTS;
            this.endTS = endTS;
            this.pageStart = pageStart;
            this.pageSize = pageSize;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // The timestamps are written as nullable DateTime values and read back through
            // ReadUtcDate rather than ReadObject.
            output.Write(this.startTS);
            output.Write(this.endTS);
            output.Write(this.pageStart);
            output.Write(this.pageSize);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.startTS = input.ReadUtcDate();
            this.endTS = input.ReadUtcDate();
            // The page fields are nullable ints read through ReadObject and cast, unlike plain
            // ints elsewhere that use ReadInt.
            this.pageStart = (int?) input.ReadObject(typeof(int?));
            this.pageSize = (int?) input.ReadObject(typeof(int?));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public List<GSFPlayerChat> playerChatList;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerChatList);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerChatList = input.ReadObjectList<GSFPlayerChat>();
        }
    }
    #endregion
}
