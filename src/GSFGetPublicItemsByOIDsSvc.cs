/*
 * Request and response messages for fetching items by a list of object IDs. The request's fields,
 * and their write and read order, match the public asset lookup message. The response carries a
 * list of GSFItem instead. SerializeMembers writes base members and then the fields in a fixed
 * sequence. DeserializeMembers must consume them in that same sequence, or every later field is
 * read from the wrong place.
 */
using System;
using System.Collections.Generic;

public class GSFGetPublicItemsByOIDsSvc : GSFClientService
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
    /// Keeps the caller's oids list by reference rather than copying it. Edits made to it before
    /// sending are included in what gets written.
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
      base.SerializeMembers(protocol, output);
      // The ID list is written right after the base members, ahead of the six context fields.
      // ReadObjectList below expects it in that position.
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
      birthDate = input.ReadUtcDate();
      registrationDate = input.ReadUtcDate();
      previewDate = input.ReadUtcDate();
      // The preview flag is the last field read. It must stay last because it is written last
      // above.
      isPreviewEnabled = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// Filled from ReadObjectList during deserialization. Until then it is null.
    /// </summary>
    public System.Collections.Generic.List<GSFItem> items;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(items);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      items = input.ReadObjectList<GSFItem>();
    }
  }
}
