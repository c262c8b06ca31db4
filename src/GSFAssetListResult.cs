/*
 * A transport object carrying an OID, zone IDs, an Int32 version, a list of assets, a
 * change-notify flag and a list of asset packages. DeserializeMembers reads the six fields in the
 * exact order SerializeMembers writes them, after the base members.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public class GSFAssetListResult : GSFTransportObject {
  public GSFOID oid;
  public List<GSFOID> zoneIDs;
  public Int32 version;
  public List<GSFAsset> assets;
  public bool shouldSendChangeNotify;
  public List<GSFAssetPackage> assetsPackages;

  public GSFAssetListResult() : base() {
  }

  public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
    base.SerializeMembers(protocol, output);
    output.Write(oid);
    output.Write(zoneIDs);
    output.Write(version);
    output.Write(assets);
    output.Write(shouldSendChangeNotify);
    output.Write(assetsPackages);
  }
  public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
    base.DeserializeMembers(protocol, input);
    this.oid = (GSFOID)input.ReadObject(typeof(GSFOID));
    this.zoneIDs = input.ReadObjectList<GSFOID>();
    this.version = input.ReadInt();
    this.assets = input.ReadObjectList<GSFAsset>();
    // The bool sits between the two object lists. Moving it on only one side would misalign the
    // package list that follows it.
    this.shouldSendChangeNotify = input.ReadBool();
    this.assetsPackages = input.ReadObjectList<GSFAssetPackage>();
  }
}
