/*
 * Submits a bug report as a subject string and a details string, and receives the OID of the
 * report. The request and the response each write their base members and then their fields, and
 * read them back in the same order.
 */
using System.Xml.Serialization;

public class GSFAddBugReportSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public string subject;
    public string details;

    public GSFRequest(string subject, string details) : base() {
      this.subject = subject;
      this.details = details;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(subject);
      output.Write(details);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      // Subject is read before details because it was written first. Both are plain strings, so a
      // swapped order would not fail; it would just exchange the two texts.
      this.subject = input.ReadString();
      this.details = input.ReadString();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFOID bugReportID;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(bugReportID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.bugReportID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }
}
