/*
 * Request and response messages for fetching the objects tied to one player quest. The request
 * sends a single ID after its base members. The response reads back a list of player quest objects
 * in the same base-first order.
 */
using System.Collections.Generic;

public class GSFGetQuestItemsSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// The only field the request adds. It is written and read directly after the base members.
    /// </summary>
    public GSFOID playerQuestId;

    public GSFRequest(GSFOID playerQuestId)
    {
      this.playerQuestId = playerQuestId;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(playerQuestId);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      playerQuestId = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    public System.Collections.Generic.List<GSFPlayerQuestObject> playerQuestObjects;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(playerQuestObjects);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      // Replaces the field with the list read from input. Until this runs, a new response holds
      // null.
      playerQuestObjects = input.ReadObjectList<GSFPlayerQuestObject>();
    }
  }
}
