/*
 * Request and response messages for fetching rule properties for a list of object IDs with a
 * details flag. The response returns a list of rule properties and a list of object IDs. Each
 * message writes base members first and then its fields, and reads them back in that same order.
 */
using System.Collections.Generic;

public class GSFGetRuleInfoListSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// Kept by reference from the constructor and written as a list right after the base members.
    /// </summary>
    public System.Collections.Generic.List<GSFOID> objectIDs;
    public bool details;

    public GSFRequest(System.Collections.Generic.List<GSFOID> objectIDs, bool details)
    {
      this.objectIDs = objectIDs;
      this.details = details;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(objectIDs);
      output.Write(details);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      objectIDs = input.ReadObjectList<GSFOID>();
      details = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    public System.Collections.Generic.List<GSFRuleProperty> properties;
    public System.Collections.Generic.List<GSFOID> objectIDs;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      // Same response layout as the UI variant: properties first, then objectIDs, read back in
      // that order by DeserializeMembers.
      output.Write(properties);
      output.Write(objectIDs);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      properties = input.ReadObjectList<GSFRuleProperty>();
      objectIDs = input.ReadObjectList<GSFOID>();
    }
  }
}
