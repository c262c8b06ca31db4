using System.Collections.Generic;

/// <summary>
/// The undress avatar service lets a player update their current avatar.
/// </summary>
public class GSFUndressAvatarSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player avatar ID.
        /// </summary>
        public GSFOID playerAvatarID;
        /// <summary>
        /// The list of player inventory IDs.
        /// </summary>
        public List<GSFOID> inventoryIDs;

        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID playerAvatarID, List<GSFOID> inventoryIDs) {
            // The list names the inventory items to take off this avatar and is held by reference.
            this.playerAvatarID = playerAvatarID;
            this.inventoryIDs = inventoryIDs;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The avatar ID is written before the inventory list.
            output.Write(this.playerAvatarID);
            output.Write(this.inventoryIDs);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // The reads mirror the write order.
            this.playerAvatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.inventoryIDs = input.ReadObjectList<GSFOID>();
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// Indicates whether an update to the avatar was made.
        /// </summary>
        public bool isUpdated;
    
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

            // False means nothing on the avatar changed.
            output.Write(this.isUpdated);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // This is a plain bool read matching the plain bool write.
            this.isUpdated = input.ReadBool();
        }
    }
}
