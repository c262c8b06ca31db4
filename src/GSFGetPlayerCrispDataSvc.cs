/*
 * Fetches the data held in GSFCrispDataTO for a username. The request sends the username string,
 * and the response returns the player's identifier, that data object and a nullable server time.
 * Serialization writes base members first and then the fields in declaration order, and reading
 * follows that order.
 */
using System;

public class GSFGetPlayerCrispDataSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public string username;

        public GSFRequest(string username) {
            this.username = username;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.username);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.username = input.ReadString();
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFOID playerID;
        public GSFCrispDataTO crispDataTO;
        public DateTime? currentServerTime;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // Three fields of different kinds are written in sequence. DeserializeMembers reads
            // the identifier, the data object and then the timestamp, so reordering either method
            // breaks decoding.
            output.Write(this.playerID);
            output.Write(this.crispDataTO);
            output.Write(this.currentServerTime);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
            this.crispDataTO = (GSFCrispDataTO) input.ReadObject(typeof(GSFCrispDataTO));
            // The server time is read through ReadUtcDate, not ReadObject.
            this.currentServerTime = input.ReadUtcDate();
        }
    }
    #endregion
}
