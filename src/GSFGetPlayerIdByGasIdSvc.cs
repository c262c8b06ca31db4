/// <summary>
/// Resolves the string in gasUserId to a player identifier. The request sends that string, and the
/// response returns the identifier as a nullable long rather than a GSFOID. Each class handles its
/// base members before its own field.
/// </summary>
public class GSFGetPlayerIdByGasIdSvc : GSFClientService {
    /*
    * Request
    */
    #region Consolidated Request Class - DO NOT MODIFY DIRECTLY!!
    public class GSFRequest : GSFClientService.GSFRequest {
        public string gasUserId;

        public GSFRequest(string gasUserId) {
            this.gasUserId = gasUserId;
        }

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.gasUserId);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            this.gasUserId = input.ReadString();
        }
    }
    #endregion

    /*
    * Response
    */
    #region Consolidated Response Class - DO NOT MODIFY DIRECTLY!!
    public class GSFResponse : GSFClientService.GSFResponse {
        public long? playerId;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerId);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // The nullable long is read through ReadObject and cast to long?, matching the
            // nullable value written in SerializeMembers.
            this.playerId = (long?) input.ReadObject(typeof(long?));
        }
    }
    #endregion
}
