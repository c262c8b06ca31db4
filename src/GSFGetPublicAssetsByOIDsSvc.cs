/*
 * Request and response messages for fetching asset containers by a list of object IDs. The request
 * also carries a language/locale pair ID, a tier ID, three optional dates and a preview flag. Each
 * message writes its base class's members first and then its own fields in a fixed order.
 * DeserializeMembers reads the fields back in that same order, so the two methods must stay exact
 * mirror images. The response carries only the list of asset containers.
 */
using System;
using System.Collections.Generic;

public class GSFGetPublicAssetsByOIDsSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public System.Collections.Generic.List<GSFOID> oids;
    public GSFOID langlocalePairID;
    public GSFOID tierID;
    public System.Nullable<System.DateTime> birthDate;
    public System.Nullable<System.DateTime> registrationDate;
    public System.Nullable<System.DateTime> previewDate;
    public bool isPreviewEnabled;

    /// <summary>
    /// Stores each argument as given. The oids list is kept by reference, so if the caller changes
    /// that list before serialization, the request sends the changed contents.
    /// </summary>
    public GSFRequest(System.Collections.Generic.List<GSFOID> oids, GSFOID langlocalePairID, GSFOID tierID, System.Nullable<System.DateTime> birthDate, System.Nullable<System.DateTime> registrationDate, System.Nullable<System.DateTime> previewDate, bool isPreviewEnabled)
    {
      this.oids = oids;
      this.langlocalePairID = langlocalePairID;
      this.tierID = tierID;
      this.birthDate = birthDate;
      this.registrationDate = registrationDate;
      this.previewDate = previewDate;
      this.isPreviewEnabled = isPreviewEnabled;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      // Base members go first. The seven fields then follow in the exact order DeserializeMembers
      // reads them. Moving one Write without its matching Read shifts every later field on the
      // read side.
      base.SerializeMembers(protocol, output);
      output.Write(oids);
      output.Write(langlocalePairID);
      output.Write(tierID);
      output.Write(birthDate);
      output.Write(registrationDate);
      output.Write(previewDate);
      output.Write(isPreviewEnabled);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      oids = input.ReadObjectList<GSFOID>();
      langlocalePairID = (GSFOID)input.ReadObject(typeof(GSFOID));
      tierID = (GSFOID)input.ReadObject(typeof(GSFOID));
      // Each Nullable<DateTime> written above is read back with ReadUtcDate, in the same birth,
      // registration, preview order.
      birthDate = input.ReadUtcDate();
      registrationDate = input.ReadUtcDate();
      previewDate = input.ReadUtcDate();
      isPreviewEnabled = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// Set only by DeserializeMembers. A response built with the empty constructor holds null here
    /// until it is read.
    /// </summary>
    public System.Collections.Generic.List<GSFAssetContainer> assets;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(assets);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      assets = input.ReadObjectList<GSFAssetContainer>();
    }
  }
}
