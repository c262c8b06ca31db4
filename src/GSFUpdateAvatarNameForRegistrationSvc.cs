/// <summary>
/// The update avatar name for registration service.
/// </summary>
public class GSFUpdateAvatarNameForRegistrationSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player ID.
        /// </summary>
        public long? playerID;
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
        public GSFRequest(long? playerID, string avatarName, GSFOID playerAvatarID) {
            // The player ID here is a nullable long, not a GSFOID like the avatar ID.
            this.playerID = playerID;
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

            // The nullable long is written in its slot even when null.
            output.Write(this.playerID);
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
            
            // It is read as a boxed nullable long so that null survives the round trip.
            this.playerID = (long?)input.ReadObject(typeof(long?));
            this.avatarName = input.ReadString();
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
