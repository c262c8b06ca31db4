/*
 * Searches chat messages between a sender and a receiver. The request narrows the search by both
 * player identifiers, an optional time window, paging values and an int of search flags, and the
 * response returns a list of chat records. The request's seven fields are written after the base
 * members, and DeserializeMembers reads them back in exactly the same sequence, so a new field
 * must be added at the same point in both methods.
 */
using System;
using System.Collections.Generic;

public class GSFGetPlayerChatReceivedHistorySvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID senderPlayerID;
        public GSFOID receiverPlayerID;
        public DateTime? startTS;
        public DateTime? endTS;
        public int? pageStart;
        public int? pageSize;
        public int? searchFlags;

        public GSFRequest(GSFOID senderPlayerID, GSFOID receiverPlayerID, DateTime? startTS, DateTime? endTS, int? pageStart, int? pageSize, int? searchFlags) {
            this.senderPlayerID = senderPlayerID;
            this.receiverPlayerID = receiverPlayerID;
            this.startTS = startTS;
            this.endTS = endTS;
            this.pageStart = pageStart;
            this.pageSize = pageSize;
            this.searchFlags = searchFlags;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // The sender comes before the receiver. Both are GSFOID, so a mismatch in order would
            // go unnoticed and swap them.
            output.Write(this.senderPlayerID);
            output.Write(this.receiverPlayerID);
            // The timestamps are written as nullable DateTime values and read with ReadUtcDate.
            output.Write(this.startTS);
            output.Write(this.endTS);
            output.Write(this.pageStart);
            output.Write(this.pageSize);
            output.Write(this.searchFlags);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.senderPlayerID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.receiverPlayerID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.startTS = input.ReadUtcDate();
            this.endTS = input.ReadUtcDate();
            // pageStart, pageSize and searchFlags are all nullable ints read through ReadObject
            // and cast. Because reading is positional, their relative order is all that keeps them
            // apart.
            this.pageStart = (int?) input.ReadObject(typeof(int?));
            this.pageSize = (int?) input.ReadObject(typeof(int?));
            this.searchFlags = (int?) input.ReadObject(typeof(int?));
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
