/// <summary>
/// The update avatar name service lets a player update the name of avatar.
/// </summary>
public class GSFUpdateAvatarNameSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The avatar name.
        /// </summary>
        public string avatarName;
        /// <summary>
        /// The player avatar ID.
        /// </summary>
        public GSFOID playerAvatarID;

        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(string avatarName, GSFOID playerAvatarID) {
            // The name comes first on the wire, before the avatar ID.
            this.avatarName = avatarName;
            this.playerAvatarID = playerAvatarID;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // This order must match DeserializeMembers.
            output.Write(this.avatarName);
            output.Write(this.playerAvatarID);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            this.avatarName = input.ReadString();
            // The avatar ID is read after the name.
            this.playerAvatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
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
