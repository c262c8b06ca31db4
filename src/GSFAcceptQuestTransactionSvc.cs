/// <summary>
/// This service processes the transaction before accepting a quest.
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAcceptQuestTransactionSvc : GSFClientService {
    
    /// <summary>
    /// Specification of a request to this service. 
    ///
    /// Uniquely identifies this quest for this player, location, and trekker-submitted quest assignment.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        
        ///<summary>
        /// Uniquely identifies this quest for this player.
        ///</summary>
        public GSFOID playerQuestID;
        
        ///<summary>
        /// Identifies the trekker-submitted quest.
        ///</summary>
        public GSFOID questID;
        
        ///<summary>
        /// Identifies the location of the quest.
        ///</summary>
        public GSFOID locationID;
        
        ///<summary>
        /// Indicates the type of the transaction.
        ///</summary>
        public string transactionType;
        
        ///<summary>
        /// Construct a GSFAcceptQuestTransactionSvc Request object.
        ///</summary>
        public GSFRequest(
            GSFOID playerQuestID,
            GSFOID questID,
            GSFOID locationID,
            string transactionType) {
            // transactionType is a free string, and no value is checked here.
            this.playerQuestID = playerQuestID;
            this.questID = questID;
            this.locationID = locationID;
            this.transactionType = transactionType;
        }
        
        /// <summary>
        /// The three IDs are written first, then transactionType. DeserializeMembers follows the
        /// same order.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerQuestID);
            output.Write(questID);
            output.Write(locationID);
            output.Write(transactionType);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
            questID = (GSFOID)input.ReadObject(typeof(GSFOID));
            locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
            transactionType = input.ReadString();
        }
    }
    
    /// <summary>
    /// Specification of a response to this service. 
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
    }
}
