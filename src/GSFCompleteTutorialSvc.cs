/// <summary>
/// Defines a tutorial completion call. The request sends one completed flag, and the response
/// returns one isUpdated flag, each after its base members.
/// </summary>
public class GSFCompleteTutorialSvc : GSFClientService {
    public GSFCompleteTutorialSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public bool completed;
        public GSFRequest(bool completed) {
            this.completed = completed;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(completed);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            completed = input.ReadBool();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public bool isUpdated;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(isUpdated);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // isUpdated is a plain bool that holds false until this runs, so a response that was
            // never read looks the same as one reporting no update.
            isUpdated = input.ReadBool();
        }
    }
}
