/// <summary>
/// Defines a game state query whose request carries no fields beyond its base and whose response
/// returns a list of GSFGameStateType objects.
/// </summary>
public class GSFCMSGetGameStateSvc : GSFClientService {
    public GSFCMSGetGameStateSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFRequest() {
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public System.Collections.Generic.List<GSFGameStateType> gameStateTypes;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(gameStateTypes);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // ReadObjectList typed to GSFGameStateType reads the single list that SerializeMembers
            // writes.
            gameStateTypes = input.ReadObjectList<GSFGameStateType>();
        }
    }
}
