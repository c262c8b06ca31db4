/*
 * Sends a parent OID and a list of child item OIDs, and receives a response with no fields of its
 * own. Base members go first, then the parent ID, then the child list, and they are read back in
 * that order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class GSFAttachItemsSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID parentID;
    /// <summary>
    /// Held by reference as passed. An empty or null list is written with no check here.
    /// </summary>
    public List<GSFOID> childItems;

    public GSFRequest(GSFOID parentID, List<GSFOID> childItems) : base() {
      this.parentID = parentID;
      this.childItems = childItems;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(parentID);
      output.Write(childItems);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.parentID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.childItems = input.ReadObjectList<GSFOID>();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFResponse() : base() {
    }
  }
}
