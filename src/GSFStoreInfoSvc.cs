using System.Collections.Generic;

/// <summary>
/// Obtains information about a specific store
/// </summary>
public class GSFStoreInfoSvc : GSFClientService {

    /// <summary>
    /// The request class.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        /// <summary>
        /// The store ID
        /// </summary>
        public GSFOID playerContainerID;

        /// <summary>
        /// Constructs a new request.
        /// </summary>
        public GSFRequest(GSFOID playerContainerID) {
            // The field is named for a player container even though it holds the store ID.
            this.playerContainerID = playerContainerID;
        }

        /// <summary>
        /// Serializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="output">The output stream.</param>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);

            // Only this ID follows the base fields.
            output.Write(this.playerContainerID);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            this.playerContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }

    /// <summary>
    /// The response class.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        /// <summary>
        /// the collection of user store items
        /// </summary>
        public List<GSFUserStoreItem> userStoreItems;
        /// <summary>
        /// The balance
        /// </summary>
        public int? balance;

        /// <summary>
        /// Audit atoms for items moved from inventory to the store.
        /// </summary>
        public List<GSFPlayerAuditAtom> inventoryToStore;

        /// <summary>
        /// Audit atoms for items moved from the store back to inventory.
        /// </summary>
        public List<GSFPlayerAuditAtom> storeToInventory;

        /// <summary>
        /// Audit atoms for inventory sold.
        /// </summary>
        public List<GSFPlayerAuditAtom> sellInventory;

        /// <summary>
        /// Audit atoms for inventory bought.
        /// </summary>
        public List<GSFPlayerAuditAtom> buyInventory;
    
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

            // The wire order is store items, balance, then the four audit lists in this order; the
            // read side depends on it.
            output.Write(this.userStoreItems);
            // The balance is nullable, so an absent balance is still written in its slot.
            output.Write(this.balance);
            output.Write(this.inventoryToStore);
            output.Write(this.storeToInventory);
            output.Write(this.sellInventory);
            output.Write(this.buyInventory);
        }

        /// <summary>
        /// Deserializes data.
        /// </summary>
        /// <param name="protocol">The protocol.</param>
        /// <param name="input">The input stream.</param>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            
            this.userStoreItems = input.ReadObjectList<GSFUserStoreItem>();
            // The balance is read as a boxed nullable int, so a missing balance stays null instead
            // of becoming zero.
            this.balance = (int?)input.ReadObject(typeof(int?));
            // Each audit list is read in the same order it was written; reordering these silently
            // swaps their contents.
            this.inventoryToStore = input.ReadObjectList<GSFPlayerAuditAtom>();
            this.storeToInventory = input.ReadObjectList<GSFPlayerAuditAtom>();
            this.sellInventory = input.ReadObjectList<GSFPlayerAuditAtom>();
            this.buyInventory = input.ReadObjectList<GSFPlayerAuditAtom>();
        }
    }
}
