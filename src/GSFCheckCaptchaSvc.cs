/// <summary>
/// Defines a captcha check. The request names a captcha by its GSFOID and sends the text typed for
/// it, and the response returns a single success flag. Each message writes its base members first
/// and then its own fields, and DeserializeMembers reads them in that same order.
/// </summary>
public class GSFCheckCaptchaSvc : GSFClientService {
    public GSFCheckCaptchaSvc() {
    }
    public class GSFRequest : GSFClientService.GSFRequest {
        public GSFOID captchaId;
        public string responseText;
        public GSFRequest(GSFOID captchaId, string responseText) {
            this.captchaId = captchaId;
            this.responseText = responseText;
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(captchaId);
            output.Write(responseText);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            captchaId = (GSFOID)input.ReadObject(typeof(GSFOID));
            responseText = input.ReadString();
        }
    }
    public class GSFResponse : GSFClientService.GSFResponse {
        public bool success;
        public GSFResponse() {
        }
        public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
            base.SerializeMembers(protocol, output);
            output.Write(success);
        }
        public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
            base.DeserializeMembers(protocol, input);
            // Before this runs, success holds the C# default of false, the same value a failed
            // check reads as.
            success = input.ReadBool();
        }
    }
}
