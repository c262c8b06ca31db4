using System.Collections.Generic;

/// <summary>
/// Service to suggest friends to a player.
/// </summary>
public class GSFSuggestFriendsSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The maximum number of friends to return.
        /// </summary>
        public short? max;
        /// <summary>
        /// Only show findable players.
        /// </summary>
        public bool findableOnly;
        /// <summary>
        /// Return friends at the specified tier.
        /// </summary>
        public GSFOID tierID;
    
        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(short? max, bool findableOnly, GSFOID tierID ) {
            // A null max leaves the limit for the server to decide.
            this.max = max;
            this.findableOnly = findableOnly;
            this.tierID = tierID;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The max is written as a nullable short, so null and 0 reach the server as different
            // values.
            output.Write(this.max);
            output.Write(this.findableOnly);
            // The tier ID goes last; DeserializeMembers reads in the same order.
            output.Write(this.tierID);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // The max is read as a boxed nullable short to keep null distinct from zero.
            this.max = (short?)input.ReadObject(typeof(short?));
            this.findableOnly = input.ReadBool();
            this.tierID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// The friends.
        /// </summary>
        public List<GSFOtherPlayerDetails> players;
    
        /// <summary>
        /// Constructs a new response.
        /// </summary>
        public GSFResponse() 
            : base() {
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // Full player details are sent, not just IDs.
            output.Write(this.players);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // The player list is read after the base fields only.
            this.players = input.ReadObjectList<GSFOtherPlayerDetails>();
        }
    }
}
