/// <summary>
/// Unlink a Facebook account to a Tittle Tales account.
/// </summary>
public class GSFUnlinkFacebookAccountSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player ID.
        /// </summary>
        public GSFOID playerID;
    
        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID playerID) {
            // The request carries only the player ID; the response has no fields of its own.
            this.playerID = playerID;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The player ID is the only field after the base.
            output.Write(this.playerID);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // This mirrors the single write.
            this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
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
