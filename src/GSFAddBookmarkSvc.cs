/*
 * Sends three OIDs, for the bookmarked object, its owner and its location, and receives a
 * GSFPlayerBookmark. Both nested classes serialize their base members first and then their own
 * fields. The three OIDs are positional on the wire, so swapping any two Write or Read lines
 * silently swaps their meaning.
 */
using System.Xml.Serialization;

public class GSFAddBookmarkSvc : GSFClientService {
  public class GSFRequest : GSFClientService.GSFRequest {
    public GSFOID bookmarkObjectID;
    public GSFOID bookmarkOwnerID;
    public GSFOID bookmarkLocationID;

    public GSFRequest(GSFOID bookmarkObjectID, GSFOID bookmarkOwnerID, GSFOID bookmarkLocationID) : base() {
      this.bookmarkObjectID = bookmarkObjectID;
      this.bookmarkOwnerID = bookmarkOwnerID;
      this.bookmarkLocationID = bookmarkLocationID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      output.Write(bookmarkObjectID);
      output.Write(bookmarkOwnerID);
      output.Write(bookmarkLocationID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.bookmarkObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.bookmarkOwnerID = (GSFOID)input.ReadObject(typeof(GSFOID));
      this.bookmarkLocationID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse {
    public GSFPlayerBookmark playerBookmark;

    public GSFResponse() : base() {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
      base.SerializeMembers(protocol, output);
      // The bookmark travels as one nested object. On the read side ReadObject is given the
      // GSFPlayerBookmark type, and the result is cast back to it.
      output.Write(playerBookmark);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
      base.DeserializeMembers(protocol, input);
      this.playerBookmark = (GSFPlayerBookmark)input.ReadObject(typeof(GSFPlayerBookmark));
    }
  }
}
