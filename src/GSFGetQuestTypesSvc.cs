/*
 * Request and response messages for fetching the list of quest types. The request adds no fields
 * of its own. The response adds one list after its base members.
 */
using System.Collections.Generic;

public class GSFGetQuestTypesSvc : GSFClientService
{
  /// <summary>
  /// Without overrides of SerializeMembers or DeserializeMembers, this request puts only what its
  /// base class writes on the wire.
  /// </summary>
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFRequest()
    {
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    public System.Collections.Generic.List<GSFQuestType> questTypes;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(questTypes);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      questTypes = input.ReadObjectList<GSFQuestType>();
    }
  }
}
