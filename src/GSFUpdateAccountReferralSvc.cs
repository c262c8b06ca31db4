/// <summary>
/// The update account referral service.
/// </summary>
public class GSFUpdateAccountReferralSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player ID.
        /// </summary>
        public GSFOID playerId;
        /// <summary>
        /// The referral wordname.
        /// </summary>
        public string referralWordname;

        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID playerId, string referralWordname) {
            // The referral is given as a wordname string, not as an ID.
            this.playerId = playerId;
            this.referralWordname = referralWordname;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The player ID is written before the wordname; reads follow the same order.
            output.Write(this.playerId);
            output.Write(this.referralWordname);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
            // The wordname is read after the player ID.
            this.referralWordname = input.ReadString();
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// Constructs a new response.
        /// </summary>
        public GSFResponse() 
            : base() {
        }
    }
}
