/*
 * Request and response messages for fetching item categories. The request carries no ID list, only
 * a language/locale pair ID, a tier ID, three optional dates and a preview flag. Both messages
 * write base members first and their own fields after. They read the fields back in that identical
 * order, so any change to one method must be made to the other. The response returns a single list
 * of item categories.
 */
using System;

public class GSFGetPublicItemCategoriesSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFOID langlocalePairID;
    public GSFOID tierID;
    public System.Nullable<System.DateTime> birthDate;
    public System.Nullable<System.DateTime> registrationDate;
    public System.Nullable<System.DateTime> previewDate;
    public bool isPreviewEnabled;

    /// <summary>
    /// Copies the six context values into fields. Nothing is validated here, so null IDs or null
    /// dates are passed straight to serialization.
    /// </summary>
    public GSFRequest(GSFOID langlocalePairID, GSFOID tierID, System.Nullable<System.DateTime> birthDate, System.Nullable<System.DateTime> registrationDate, System.Nullable<System.DateTime> previewDate, bool isPreviewEnabled)
    {
      this.langlocalePairID = langlocalePairID;
      this.tierID = tierID;
      this.birthDate = birthDate;
      this.registrationDate = registrationDate;
      this.previewDate = previewDate;
      this.isPreviewEnabled = isPreviewEnabled;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      // Write order after the base call is langlocalePairID, tierID, birthDate, registrationDate,
      // previewDate, isPreviewEnabled. The reads below follow exactly this sequence.
      base.SerializeMembers(protocol, output);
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
      // The two IDs are read as GSFOID objects and cast. The cast fails at runtime if ReadObject
      // yields a different type.
      langlocalePairID = (GSFOID)input.ReadObject(typeof(GSFOID));
      tierID = (GSFOID)input.ReadObject(typeof(GSFOID));
      birthDate = input.ReadUtcDate();
      registrationDate = input.ReadUtcDate();
      previewDate = input.ReadUtcDate();
      isPreviewEnabled = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// Remains null on a new response until DeserializeMembers assigns the list read from input.
    /// </summary>
    public System.Collections.Generic.List<GSFItemCategory> itemCategories;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(itemCategories);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      itemCategories = input.ReadObjectList<GSFItemCategory>();
    }
  }
}
