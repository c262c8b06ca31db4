/*
 * Request and response messages for fetching rule properties for a list of object IDs on behalf of
 * a player, with a details flag. The response returns a list of rule properties and a list of
 * object IDs. Both messages serialize base members first and then their fields, and read them in
 * matching order.
 */
using System.Collections.Generic;

public class GSFGetRuleInfoListForUISvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// playerID is written first, ahead of the ID list and the flag. This is the only field that
    /// sets this request apart from the plain rule info list request.
    /// </summary>
    public GSFOID playerID;
    public System.Collections.Generic.List<GSFOID> objectIDs;
    public bool details;

    public GSFRequest(GSFOID playerID, System.Collections.Generic.List<GSFOID> objectIDs, bool details)
    {
      this.playerID = playerID;
      this.objectIDs = objectIDs;
      this.details = details;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(playerID);
      output.Write(objectIDs);
      output.Write(details);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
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
      // properties precede objectIDs. The two lists hold different element types, and the reads
      // below take them in the same order.
      output.Write(properties);
      output.Write(objectIDs);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      properties = input.ReadObjectList<GSFRuleProperty>();
      // Read after properties with ReadObjectList<GSFOID>. Neither list is null-checked after
      // reading.
      objectIDs = input.ReadObjectList<GSFOID>();
    }
  }
}
