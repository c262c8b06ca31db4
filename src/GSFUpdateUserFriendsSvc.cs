using System.Collections.Generic;

/// <summary>
/// Call this service to update the player's friend list.
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFUpdateUserFriendsSvc : GSFSyncService {
    
    /// <summary>
    /// Specification of a request to this service. 
    /// 
    /// A list of friend player IDs to add. 
    /// A list of friend player IDs to remove.
    /// </summary>
    public class GSFRequest : GSFSyncService.GSFRequest {
        
        ///<summary>
        /// A friend's userID.
        ///</summary>
        public GSFOID userID;
        
        ///<summary>
        /// List of the user's friends.
        ///</summary>
        public List<GSFOID> friends;
        
        ///<summary>
        /// Construct a GSFUpdateUserFriendsSvc Request object.
        ///</summary>
        public GSFRequest(
            GSFOID userID,
            List<GSFOID> friends) {
            // The list reference is stored as given.
            this.userID = userID;
            this.friends = friends;
        }
        
        /// <summary>
        /// Writes userID first, then the friend list. DeserializeMembers reads them back in the
        /// same order.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(userID);
            output.Write(friends);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            userID = (GSFOID)input.ReadObject(typeof(GSFOID));
            // Reads back the list that SerializeMembers wrote after userID.
            friends = input.ReadObjectList<GSFOID>();
        }
    }
    
    /// <summary>
    /// Specification of a response to this service.
    /// </summary>
    public class GSFResponse : GSFSyncService.GSFResponse {
    }
}
