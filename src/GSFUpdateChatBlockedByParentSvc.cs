/// <summary>
/// The update chat blocked by parent service.
/// </summary>
public class GSFUpdateChatBlockedByParentSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The chat blocked.
        /// </summary>
        public bool chatBlocked;
    
        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(bool chatBlocked) {
            // True asks for chat to be blocked; no player ID is sent, so the target is not named
            // in the request.
            this.chatBlocked = chatBlocked;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The flag is the only field after the base.
            output.Write(this.chatBlocked);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            this.chatBlocked = input.ReadBool();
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
