/// <summary>
/// Carries a captcha image as raw bytes together with a MIME type string for imageData. Both are
/// written after the base members and read back in the same order.
/// </summary>
public class GSFCaptcha : MelsaVoObject {
    public byte[] imageData;
    public string mimeType;
    public GSFCaptcha() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(imageData);
        output.Write(mimeType);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        imageData = input.ReadByteArray();
        mimeType = input.ReadString();
    }
}
