/// <summary>
/// The swap inventory items service changes each inventory item's ordinal to the inverse of each other.
/// </summary>
public class GSFSwapInventoryItemsSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The inventory ID 1.
        /// </summary>
        public GSFOID inventoryID1;
        /// <summary>
        /// The inventory ID 2.
        /// </summary>
        public GSFOID inventoryID2;
    
        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID inventoryID1, GSFOID inventoryID2) {
            // The two IDs play the same role, so their order does not change the swap.
            this.inventoryID1 = inventoryID1;
            this.inventoryID2 = inventoryID2;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // ID 1 is written before ID 2, and the read side takes them in that order.
            output.Write(this.inventoryID1);
            output.Write(this.inventoryID2);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // The reads mirror the write order.
            this.inventoryID1 = (GSFOID)input.ReadObject(typeof(GSFOID));
            this.inventoryID2 = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// Indicates whether successful or not.
        /// </summary>
        public bool isSuccessful;
    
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

            // The success flag is the only field after the base.
            output.Write(this.isSuccessful);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            // This must stay a plain bool read to match the plain bool write.
            this.isSuccessful = input.ReadBool();
        }
    }
}
