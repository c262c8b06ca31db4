using System.Collections.Generic;

/// <summary>
/// This service accepts a private chat group invite.
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAcceptPrivateChatGroupInviteSvc : GSFClientService {
    
    /// <summary>
    /// Specification of a request to this service. 
    ///
    /// Identifies the player Chat Group and the player.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        
        ///<summary>
        /// Unique identifier for a player Quest ChatGroup.
        ///</summary>
        public GSFOID playerChatGroupId;
        
        ///<summary>
        /// Unique identifier for a player.
        ///</summary>
        public GSFOID playerID;
        
        ///<summary>
        /// Construct a GSFAcceptPrivateChatGroupInviteSvc Request object.
        ///</summary>
        public GSFRequest(
            GSFOID playerChatGroupId,
            GSFOID playerID) {
            // Both IDs are stored as given and written group first, then player.
            this.playerChatGroupId = playerChatGroupId;
            this.playerID = playerID;
        }
        
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerChatGroupId);
            output.Write(playerID);
        }
        
        /// <summary>
        /// Reads the group ID before the player ID, matching SerializeMembers.
        /// </summary>
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerChatGroupId = (GSFOID)input.ReadObject(typeof(GSFOID));
            playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    
    /// <summary>
    /// Specification of a response to this service. 
    ///
    /// Indicates the response.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        
        /// <summary>
        /// List of membership information.
        /// </summary>
        public List<GSFPlayerGroupMember> playerChatGroupMembers;
        
        /// <summary>
        /// The member list is written as an object list and read back with ReadObjectList of
        /// GSFPlayerGroupMember.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerChatGroupMembers);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerChatGroupMembers = input.ReadObjectList<GSFPlayerGroupMember>();
        }
    }
}
