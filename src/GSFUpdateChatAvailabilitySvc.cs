using System;

/// <summary>
/// Updates the list of availability/blocking list for the player with the specified playerID.
/// </summary>
public class GSFUpdateChatAvailabilitySvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player ID.
        /// </summary>
        public GSFOID playerID;
        /// <summary>
        /// The chat block token that identifies the player to be updated in the given list.
        /// </summary>
        public string gasToken;
        /// <summary>
        /// Indicates whether the given user is allowed to chat.
        /// </summary>
        public bool isChatAllowed;
        /// <summary>
        /// The expiry for chat blocking.
        /// </summary>
        public DateTime? chatBlockExpiry;
    
        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID playerID, string gasToken, bool isChatAllowed, DateTime? chatBlockExpiry) {
            // The token, not the player ID, picks out the entry to change in the list.
            this.playerID = playerID;
            this.gasToken = gasToken;
            this.isChatAllowed = isChatAllowed;
            this.chatBlockExpiry = chatBlockExpiry;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The wire order is ID, token, flag, expiry.
            output.Write(this.playerID);
            output.Write(this.gasToken);
            output.Write(this.isChatAllowed);
            // A null expiry is still written in its slot.
            output.Write(this.chatBlockExpiry);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.gasToken = input.ReadString();
            this.isChatAllowed = input.ReadBool();
            // The expiry is read back as UTC.
            this.chatBlockExpiry = input.ReadUtcDate();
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
