using System.Collections.Generic;

/// <summary>
/// The undecorate room service lets undecorate the user store.
/// </summary>
public class GSFUndecorateUserStoreSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player container ID.
        /// </summary>
        public GSFOID playerContainerID;
        /// <summary>
        /// The list of player inventory IDs.
        /// </summary>
        public List<GSFOID> inventoryIDs;

        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID playerContainerID, List<GSFOID> inventoryIDs) {
            // The inventory ID list is kept by reference and not copied.
            this.playerContainerID = playerContainerID;
            this.inventoryIDs = inventoryIDs;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // The container ID goes before the list of items to remove.
            output.Write(this.playerContainerID);
            output.Write(this.inventoryIDs);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            this.playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
            // The items are read after the container ID, matching the write.
            this.inventoryIDs = input.ReadObjectList<GSFOID>();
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
