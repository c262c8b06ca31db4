/// <summary>
/// This service records acceptance of a player license agreement. 
///
/// </summary>
//
// This file is generated. It should not be edited.
//
public class GSFAcceptEulaSvc : GSFClientService {
    
    /// <summary>
    /// Specification of a request to this service. 
    ///
    /// This service requires one parameter, and accepts no response content.
    /// </summary>
    public class GSFRequest : GSFClientService.GSFRequest {
        
        ///<summary>
        /// The acceptance date of the player EULA.
        ///</summary>
        public int version;
        
        ///<summary>
        /// Construct a GSFAcceptEulaSvc Request object.
        ///</summary>
        public GSFRequest(
            int version) {
            // version is an int, although its summary describes it as a date.
            this.version = version;
        }
        
        /// <summary>
        /// The request carries only the version after the base members. The response has no content
        /// of its own.
        /// </summary>
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(version);
        }
        
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            version = input.ReadInt();
        }
    }
    
    /// <summary>
    /// Specification of a response to this service.
    /// </summary>
    public class GSFResponse : GSFClientService.GSFResponse {
    }
}
