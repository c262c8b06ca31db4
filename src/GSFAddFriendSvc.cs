/*
 * Sends another player's OID, a comment and an optional GSFFriendStatus, and receives a
 * player-friend OID. Both classes put their base members first, then their own fields in
 * declaration order, and the reads follow the same sequence.
 */
using System;
using System.Xml.Serialization;

public class GSFAddFriendSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID friendPlayerID;
    public string comment;
    /// <summary>
    /// Null means no status is set. The constructor gives this parameter no default, so callers
    /// must pass null explicitly.
    /// </summary>
    public Nullable<GSFFriendStatus> friendStatus;

    public GSFRequest(GSFOID friendPlayerID, string comment, Nullable<GSFFriendStatus> friendStatus) : base() {
      this.friendPlayerID = friendPlayerID;
      this.comment = comment;
      this.friendStatus = friendStatus;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(friendPlayerID);
      output.Write(comment);
      // The enum type is passed next to the nullable value. A boxed null carries no type, so this
      // gives the writer the type even when friendStatus is null. The read names the same type
      // through ReadEnum.
      output.Write(friendStatus, typeof(GSFFriendStatus));
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.friendPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.comment = input.ReadString();
      // The read casts to the nullable enum, so a status sent as null stays null.
      this.friendStatus = (GSFFriendStatus?)input.ReadEnum(typeof(GSFFriendStatus));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFOID playerFriendID;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(playerFriendID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerFriendID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }
}
