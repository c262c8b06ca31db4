using System.Collections.Generic;

/// <summary>
/// The start quest service is used to start new quests.
/// </summary>
public class GSFStartQuestSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The player quest ID.
        /// </summary>
        public GSFOID playerQuestId;
        /// <summary>
        /// The quest ID.
        /// </summary>
        public GSFOID questId;
        /// <summary>
        /// The location ID.
        /// </summary>
        public GSFOID locationId;
        /// <summary>
        /// The spawned items.
        /// </summary>
        public List<GSFSpawnedItem> spawnedItems;

        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID playerQuestId, GSFOID questId, GSFOID locationId, List<GSFSpawnedItem> spawnedItems) {
            // The three IDs are stored in the order given, and the wire order repeats it, so
            // swapping arguments swaps their meaning on the server.
            this.playerQuestId = playerQuestId;
            this.questId = questId;
            this.locationId = locationId;
            // The list is held by reference and not copied.
            this.spawnedItems = spawnedItems;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // Field order here is the wire layout: three IDs, then the spawned item list.
            output.Write(this.playerQuestId);
            output.Write(this.questId);
            output.Write(this.locationId);
            output.Write(this.spawnedItems);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // The reads follow the write order exactly; adding a field means adding it at the same
            // position on both sides.
            this.playerQuestId = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.questId = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.locationId = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.spawnedItems = input.ReadObjectList<GSFSpawnedItem>();
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// Indicates whether quest is started.
        /// </summary>
        public bool isStarted;
        /// <summary>
        /// The spawned items.
        /// </summary>
        public List<GSFSpawnedItem> spawnedItems;
        /// <summary>
        /// List of friends that are currently on the same quest.
        /// </summary>
        public List<GSFOID> confirmedPlayers;
    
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
            // The order is flag, spawned items, then confirmed players, and it must match
            // DeserializeMembers.
            base.SerializeMembers(protocol, output);

            output.Write(this.isStarted);
            output.Write(this.spawnedItems);
            output.Write(this.confirmedPlayers);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // The bool is read with ReadBool because it was written as a plain bool, not a
            // nullable object.
            this.isStarted = input.ReadBool();
            this.spawnedItems = input.ReadObjectList<GSFSpawnedItem>();
            // The confirmed players come last and hold only IDs, not player details.
            this.confirmedPlayers = input.ReadObjectList<GSFOID>();
        }
    }
}
