/*
 * Sends a maze OID with an approve-or-reject flag and receives a response with no fields beyond
 * the base. The request writes its base members, then the OID, then the bool, and reads them in
 * that order.
 */
using System.Xml.Serialization;

public class GSFApproveMazePublishingSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID mazeID;
    public bool isApproved;

    public GSFRequest(GSFOID mazeID, bool isApproved) : base() {
      this.mazeID = mazeID;
      this.isApproved = isApproved;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(mazeID);
      output.Write(isApproved);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.mazeID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.isApproved = input.ReadBool();
    }
  }

  /// <summary>
  /// There is no override here, so only the base serialization applies.
  /// </summary>
  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFResponse() : base() {
    }
  }
}
