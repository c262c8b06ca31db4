/// <summary>
/// Defines a password change call. The request sends the old and new password strings, and the
/// response adds no fields of its own.
/// </summary>
public class GSFChangePasswordSvc : GSFClientService {
    public GSFChangePasswordSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public string oldPassword;
        public string newPassword;
        public GSFRequest(string oldPassword, string newPassword) {
            this.oldPassword = oldPassword;
            this.newPassword = newPassword;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            // oldPassword must come before newPassword in both methods. The reader assigns the two
            // strings by position, so swapping one side would silently swap the values.
            output.Write(oldPassword);
            output.Write(newPassword);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            oldPassword = input.ReadString();
            newPassword = input.ReadString();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public GSFResponse() {
        }
    }
}
