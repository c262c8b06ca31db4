/*
 * Sends an avatar OID and a 16-bit outfit number, and gets back an outfit OID together with an
 * outfit number. Each class writes its base members and then its fields, and reads the same fields
 * in the same order.
 */
using System;
using System.Xml.Serialization;

public class GSFAddOutfitSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID playerAvatarId;
    public Int16 outfitNo;

    public GSFRequest(GSFOID playerAvatarId, Int16 outfitNo) : base() {
      this.playerAvatarId = playerAvatarId;
      this.outfitNo = outfitNo;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerAvatarId);
      output.Write(outfitNo);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerAvatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
      // outfitNo is read with ReadShort to match its Int16 type. Changing the field's type means
      // changing this reader and the write together.
      this.outfitNo = input.ReadShort();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFOID playerAvatarOutfitId;
    public Int16 outfitNo;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerAvatarOutfitId);
      output.Write(outfitNo);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerAvatarOutfitId = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.outfitNo = input.ReadShort();
    }
  }
}
