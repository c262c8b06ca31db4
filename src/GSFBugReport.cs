/// <summary>
/// Describes a bug report with the reporting player, subject, details, status, a session log id and
/// two optional timestamps.
/// </summary>
public class GSFBugReport : MelsaVoObject {
    public GSFOID playerID;
    public string subject;
    public System.Nullable<System.DateTime> createDate;
    public GSFOID sessionLogID;
    public string details;
    public System.Nullable<System.DateTime> respondDate;
    public string status;
    public GSFBugReport() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(playerID);
        output.Write(subject);
        output.Write(createDate);
        output.Write(sessionLogID);
        output.Write(details);
        output.Write(respondDate);
        output.Write(status);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
        subject = input.ReadString();
        // Both timestamps are read with ReadUtcDate into nullable fields, so either can be null.
        // They must keep the same positions here as in SerializeMembers.
        createDate = input.ReadUtcDate();
        sessionLogID = (GSFOID)input.ReadObject(typeof(GSFOID));
        details = input.ReadString();
        respondDate = input.ReadUtcDate();
        status = input.ReadString();
    }
}
