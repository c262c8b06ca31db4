/// <summary>
/// This service accepts a quest invitation.
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAcceptQuestInviteSvc : GSFClientService {
    
    /// <summary>
    /// Specification of a request to this service. 
    ///
    /// Uniquely identifies this quest for this player, location, and trekker-submitted quest assignment.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        
        ///<summary>
        /// Uniquely identifies the player quest in the invite.
        ///</summary>
        public GSFOID playerQuestInviteID;
        
        ///<summary>
        /// Construct a GSFAcceptQuestInviteSvc Request object.
        ///</summary>
        public GSFRequest(
            GSFOID playerQuestInviteID) {
            // The single invite ID is the entire request payload.
            this.playerQuestInviteID = playerQuestInviteID;
        }
        
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerQuestInviteID);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerQuestInviteID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    
    /// <summary>
    /// Specification of a response to this service. 
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
    }
}
