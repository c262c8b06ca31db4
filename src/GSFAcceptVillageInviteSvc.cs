/*
 * Carries a request naming a village and the player who sent the invite, and a response with no
 * fields of its own. The request writes its base members, then villageID, then senderPlayerID, and
 * DeserializeMembers reads them back in that same order.
 */
using System.Xml.Serialization;

public class GSFAcceptVillageInviteSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID villageID;
    public GSFOID senderPlayerID;

    public GSFRequest(GSFOID villageID, GSFOID senderPlayerID) : base() {
      this.villageID = villageID;
      this.senderPlayerID = senderPlayerID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(villageID);
      output.Write(senderPlayerID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.senderPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  /// <summary>
  /// Adds no fields, so it serializes exactly what the base response does.
  /// </summary>
  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFResponse() : base() {
    }
  }
}
