/*
 * Sends a player OID with a list of GSFUserStoreItem objects and receives a single inventory OID.
 * Each class writes its base members first and then its fields, and reads them back in the same
 * order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GSFAddUserStoreItemsSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID playerID;
    /// <summary>
    /// Stored by reference from the constructor. The whole list is written with one Write call and
    /// rebuilt by ReadObjectList, which names the item type.
    /// </summary>
    public System.Collections.Generic.List<GSFUserStoreItem> userStoreItems;

    public GSFRequest(GSFOID playerID, System.Collections.Generic.List<GSFUserStoreItem> userStoreItems) : base() {
      this.playerID = playerID;
      this.userStoreItems = userStoreItems;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerID);
      output.Write(userStoreItems);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.userStoreItems = input.ReadObjectList<GSFUserStoreItem>();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    /// <summary>
    /// A single OID comes back, however many store items the request held.
    /// </summary>
    public GSFOID inventoryID;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(inventoryID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }
}
