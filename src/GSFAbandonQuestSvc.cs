/// <summary>
/// This service abandons a quest that the player cannot finish.
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAbandonQuestSvc : GSFClientService {
    
    /// <summary>
    /// Specification of a request to this service. 
    ///
    /// Uniquely identifies this quest for this player.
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
        /// Indicates client-detected conditions which may warrant failing a quest.
        ///</summary>
        public bool isFailed;
        
        ///<summary>
        /// Construct a GSFAbandonQuestSvc Request object.
        ///</summary>
        public GSFRequest(
            GSFOID playerQuestID,
            GSFOID questID,
            GSFOID locationID,
            bool isFailed) {
            // Fields are stored as given. isFailed reports conditions the client detected that may
            // warrant failing the quest.
            this.playerQuestID = playerQuestID;
            this.questID = questID;
            this.locationID = locationID;
            this.isFailed = isFailed;
        }
        
        /// <summary>
        /// The order is playerQuestID, questID, locationID, isFailed. DeserializeMembers must read
        /// them in this same order.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerQuestID);
            output.Write(questID);
            output.Write(locationID);
            output.Write(isFailed);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
            questID = (GSFOID)input.ReadObject(typeof(GSFOID));
            locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
            isFailed = input.ReadBool();
        }
    }
    
    /// <summary>
    /// Specification of a response to this service. 
    ///
    /// Indicates if client can abandon the quest.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        
        ///<summary>
        /// Indicates if client can abandon the quest.
        ///</summary>
        public bool isAbandoned;
        
        /// <summary>
        /// isAbandoned is the only payload after the base response members.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(isAbandoned);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            isAbandoned = input.ReadBool();
        }
    }
}
