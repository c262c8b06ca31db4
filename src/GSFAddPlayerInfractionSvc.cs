/*
 * Sends a reported player's OID, an avatar OID, free-text details and an integer infraction type,
 * and receives a player infraction OID. The fields cross the wire after the base members in
 * declaration order. The reads must keep that order, since two adjacent OIDs and a string come
 * before the int.
 */
using System.Xml.Serialization;

public class GSFAddPlayerInfractionSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID reportedPlayerID;
    public GSFOID avatarID;
    public string details;
    /// <summary>
    /// This is a plain int, not an OID, and it is written and read with the int reader. No range is
    /// enforced on it here.
    /// </summary>
    public int infractionTypeID;

    public GSFRequest(GSFOID reportedPlayerID, GSFOID avatarID, string details, int infractionTypeID) : base() {
      this.reportedPlayerID = reportedPlayerID;
      this.avatarID = avatarID;
      this.details = details;
      this.infractionTypeID = infractionTypeID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(reportedPlayerID);
      output.Write(avatarID);
      output.Write(details);
      output.Write(infractionTypeID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.reportedPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.avatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.details = input.ReadString();
      this.infractionTypeID = input.ReadInt();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFOID playerInfractionID;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerInfractionID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerInfractionID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }
}
