/// <summary>
/// Looks up a player account by the string held in gasUserId. The request sends that string and the
/// response returns one GSFPlayerAccount object. Base members are written and read before each
/// class's own field.
/// </summary>
public class GSFGetPlayerAccountByGasIdSvc : GSFClientService {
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
            // Paired with ReadString in DeserializeMembers, so changing the field's type means
            // changing both calls.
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
        public GSFPlayerAccount playerAccount;

        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(this.playerAccount);
        }

        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadObject yields an object, which is cast to GSFPlayerAccount.
            this.playerAccount = (GSFPlayerAccount) input.ReadObject(typeof(GSFPlayerAccount));
        }
    }
    #endregion
}
