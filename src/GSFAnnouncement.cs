/*
 * An asset container that adds an optional creation timestamp and an ordinal. Both are written
 * after the base members and read back in the same order.
 */
using System;
using System.Xml.Serialization;

public class GSFAnnouncement : GSFAssetContainer {
  public Nullable<System.DateTime> createTS;
  public int ordinal;

  public GSFAnnouncement() : base() {
  }

  public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
    base.SerializeMembers(protocol, output);
    output.Write(createTS);
    output.Write(ordinal);
  }
  public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
    base.DeserializeMembers(protocol, input);
    // The timestamp is read with ReadUtcDate rather than ReadObject.
    this.createTS = input.ReadUtcDate();
    this.ordinal = input.ReadInt();
  }
}
