/*
 * Sends a notification OID with an accept-or-decline flag, and the response carries nothing beyond
 * the base. Reads mirror writes: the base members, then the OID, then the bool.
 */
using System.Xml.Serialization;

public class GSFAcknowledgeNotificationSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID playerNotificationID;
    public bool isAccepted;

    public GSFRequest(GSFOID playerNotificationID, bool isAccepted) : base() {
      this.playerNotificationID = playerNotificationID;
      this.isAccepted = isAccepted;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerNotificationID);
      output.Write(isAccepted);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      // The OID is read through the generic ReadObject with an explicit cast, while the bool has a
      // typed reader. A different object type at this point in the stream makes the cast throw.
      this.playerNotificationID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.isAccepted = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFResponse() : base() {
    }
  }
}
