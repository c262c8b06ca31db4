/*
 * Sends a stats type OID and an int amount, and receives an int named newAmount. Base members go
 * first, then the OID, then the amount, and they are read back in that order.
 */
using System.Xml.Serialization;

public class GSFAddPlayerStatSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID statsTypeID;
    /// <summary>
    /// Any int is carried unchanged, including zero or negative values; no check is made here.
    /// </summary>
    public int amount;

    public GSFRequest(GSFOID statsTypeID, int amount) : base() {
      this.statsTypeID = statsTypeID;
      this.amount = amount;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(statsTypeID);
      output.Write(amount);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.statsTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.amount = input.ReadInt();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    /// <summary>
    /// Filled by ReadInt during deserialization. A response that has not been deserialized holds 0.
    /// </summary>
    public int newAmount;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(newAmount);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.newAmount = input.ReadInt();
    }
  }
}
