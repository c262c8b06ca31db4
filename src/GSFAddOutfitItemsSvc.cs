/*
 * Sends an avatar outfit OID with a list of inventory IDs and a list of slot IDs, and receives a
 * bool named isUpdated. Writes and reads run in the order base members, outfit ID, inventoryIds,
 * slotIds.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GSFAddOutfitItemsSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID playerAvatarOutfitId;
    public List<GSFOID> inventoryIds;
    public List<GSFOID> slotIds;

    /// <summary>
    /// Both lists are stored by reference as passed. Nothing here checks that they are non-null or
    /// of equal length.
    /// </summary>
    public GSFRequest(GSFOID playerAvatarOutfitId, List<GSFOID> inventoryIds, List<GSFOID> slotIds) : base() {
      this.playerAvatarOutfitId = playerAvatarOutfitId;
      this.inventoryIds = inventoryIds;
      this.slotIds = slotIds;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerAvatarOutfitId);
      output.Write(inventoryIds);
      output.Write(slotIds);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerAvatarOutfitId = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.inventoryIds = input.ReadObjectList<GSFOID>();
      // slotIds is read second, and because both lists share one element type, only that position
      // tells them apart.
      this.slotIds = input.ReadObjectList<GSFOID>();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public bool isUpdated;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(isUpdated);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.isUpdated = input.ReadBool();
    }
  }
}
