/*
 * Sends three OIDs, for a player, a village and a village role, and the response adds no fields.
 * The three OIDs are positional, written and read after the base members in the same order.
 */
using System.Xml.Serialization;

public class GSFAssignVillageRoleSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID playerID;
    public GSFOID villageID;
    public GSFOID villageRoleID;

    public GSFRequest(GSFOID playerID, GSFOID villageID, GSFOID villageRoleID) : base() {
      this.playerID = playerID;
      this.villageID = villageID;
      this.villageRoleID = villageRoleID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerID);
      output.Write(villageID);
      output.Write(villageRoleID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
      // All three reads use the same type, so nothing catches a reordering; villageRoleID is
      // simply the third OID.
      this.villageRoleID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFResponse() : base() {
    }
  }
}
