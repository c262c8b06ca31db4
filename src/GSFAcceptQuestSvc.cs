using System.Collections.Generic;

/// <summary>
/// This service acceps an invitation to join a quest.
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAcceptQuestSvc : GSFClientService {
    
    /// <summary>
    /// Specification of a request to this service. 
    ///
    /// Uniquely identifies this quest for this player, location, and trekker-submitted quest assignment.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        
        ///<summary>
        /// Uniquely identifies the player quest.
        ///</summary>
        public GSFOID playerQuestID;
        
        ///<summary>
        /// Identifies the (trekker-submitted) quest assignment.
        ///</summary>
        public GSFOID questID;
        
        ///<summary>
        /// Identifies the location of the quest.
        ///</summary>
        public GSFOID locationID;
        
        ///<summary>
        /// Construct a GSFAcceptQuestSvc Request object.
        ///</summary>
        public GSFRequest(
            GSFOID playerQuestID,
            GSFOID questID,
            GSFOID locationID) {
            // The three IDs are stored as given and written in the order playerQuestID, questID,
            // locationID.
            this.playerQuestID = playerQuestID;
            this.questID = questID;
            this.locationID = locationID;
        }
        
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerQuestID);
            output.Write(questID);
            output.Write(locationID);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
            questID = (GSFOID)input.ReadObject(typeof(GSFOID));
            locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    
    /// <summary>
    /// Specification of a response to this service.
    ///
    /// Response is <code>isAccepted</code> successful. For non private chat quest, configured day and time, or engerized quest we can start right here. If <code>canStart</code> is FALSE, the quest has to be shared and the player moved in zone.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        
        ///<summary>
        /// Indicates whether or not the player can join this quest.
        ///</summary>
        public bool isAccepted;
        
        ///<summary>
        /// Indicates if the player cannot start this quest due to conditions. If not, they should wait until the other invitees accept before proceeding.
        ///</summary>
        public bool canStart;
        
        ///<summary>
        /// Indicates if the player can play this quest. If not, they have to complete the conditions. An example is quest has to be shared.
        ///</summary>
        public bool canPlay;
        
        ///<summary>
        /// Player IDs of all the invited players who will join this quest.   Only the invited players are included with the response.
        ///</summary>
        public List<GSFOID> joinedPlayers;
        
        /// <summary>
        /// The order is isAccepted, canStart, canPlay, then joinedPlayers. DeserializeMembers reads
        /// the three bools before the list.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(isAccepted);
            output.Write(canStart);
            output.Write(canPlay);
            output.Write(joinedPlayers);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            isAccepted = input.ReadBool();
            canStart = input.ReadBool();
            canPlay = input.ReadBool();
            // joinedPlayers holds only the invited players who will join, not every quest
            // participant.
            joinedPlayers = input.ReadObjectList<GSFOID>();
        }
    }
}
