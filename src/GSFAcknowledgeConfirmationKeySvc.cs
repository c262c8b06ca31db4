/*
 * Sends a key string and a parentBlockedChat flag and gets back an integer status. Each nested
 * class writes its base members first, then its own fields, and reads them in the same order, so
 * the two methods must change together.
 */
using System.Xml.Serialization;

public class GSFAcknowledgeConfirmationKeySvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public string key;
    public bool parentBlockedChat;

    public GSFRequest(string key, bool parentBlockedChat) : base() {
      this.key = key;
      this.parentBlockedChat = parentBlockedChat;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(key);
      output.Write(parentBlockedChat);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.key = input.ReadString();
      this.parentBlockedChat = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public int status;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(status);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      // The values of status are not interpreted anywhere here; they pass through unchanged.
      this.status = input.ReadInt();
    }
  }
}
