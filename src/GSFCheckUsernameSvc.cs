/// <summary>
/// Defines a username check whose request sends a username and a password string and whose response
/// carries no fields beyond its base.
/// </summary>
public class GSFCheckUsernameSvc : GSFClientService {
    public GSFCheckUsernameSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public string username;
        public string password;
        public GSFRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // username is written before password and read back in the same order. Both are
            // strings, so a mismatch would swap them silently.
            output.Write(username);
            output.Write(password);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            username = input.ReadString();
            password = input.ReadString();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFResponse() {
        }
    }
}
