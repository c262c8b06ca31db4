/// <summary>
/// Request and response messages for fetching one quest by its ID. Each message serializes its base
/// members first and then its single field, and reads them back in that order.
/// </summary>
public class GSFGetQuestByIdSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFOID questID;

    public GSFRequest(GSFOID questID)
    {
      this.questID = questID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      // Only questID follows the base members, so DeserializeMembers reads exactly one object
      // after its base call.
      output.Write(questID);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      questID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    public GSFQuest quest;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(quest);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      // Read as a single GSFQuest object and cast. This response holds one quest rather than a
      // list.
      quest = (GSFQuest)input.ReadObject(typeof(GSFQuest));
    }
  }
}
