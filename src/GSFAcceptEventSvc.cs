/// <summary>
/// This service accepts an event and its quest.
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAcceptEventSvc : GSFClientService {
    
    /// <summary>
    /// Specification of a request to this service. 
    ///
    /// Identifies the event and player accepting the event.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        
        ///<summary>
        /// Identifies the player event the user is accepting/joining.
        ///</summary>
        public GSFOID playerEventID;
        
        ///<summary>
        /// Construct a GSFAcceptEventSvc Request object.
        ///</summary>
        public GSFRequest(
            GSFOID playerEventID) {
            // Only the player event ID is sent. The player is not a field of this request.
            this.playerEventID = playerEventID;
        }
        
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(playerEventID);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            playerEventID = (GSFOID)input.ReadObject(typeof(GSFOID));
        }
    }
    
    /// <summary>
    /// Specification of a response to this service. 
    ///
    /// Indicates if the player could accept the event.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
        
        ///<summary>
        /// Indicates if the request to accept the event is successful.
        ///</summary>
        public bool isAccepted;
        
        /// <summary>
        /// isAccepted is the sole response field.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(isAccepted);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            isAccepted = input.ReadBool();
        }
    }
}
