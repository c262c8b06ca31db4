/// <summary>
/// Fetches one other player's details. The request sends a single player identifier and the
/// response returns one details object. Both classes serialize their inherited members before their
/// own field and read in the same order, so any added field must be written and read at the same
/// point in both methods.
/// </summary>
public class GSFGetOtherPlayerDetailsSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID playerID;

        public GSFRequest(GSFOID playerID) {
            this.playerID = playerID;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerID);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadObject returns an untyped value, which is cast back to GSFOID here.
            this.playerID = (GSFOID) input.ReadObject(typeof(GSFOID));
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFOtherPlayerDetails otherPlayerDetails;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.otherPlayerDetails);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.otherPlayerDetails = (GSFOtherPlayerDetails) input.ReadObject(typeof(GSFOtherPlayerDetails));
        }
    }
    #endregion
}
