/*
 * Sends a single collection item OID and gets back a bool named isAdded. Base members travel first
 * in both directions, followed by the one field each class adds.
 */
using System.Xml.Serialization;

public class GSFAddCollectionItemSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID playerCollectionItemID;

    public GSFRequest(GSFOID playerCollectionItemID) : base() {
      this.playerCollectionItemID = playerCollectionItemID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerCollectionItemID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerCollectionItemID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    /// <summary>
    /// A new response holds false, the bool default, until DeserializeMembers fills it from the
    /// stream.
    /// </summary>
    public bool isAdded;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(isAdded);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.isAdded = input.ReadBool();
    }
  }
}
