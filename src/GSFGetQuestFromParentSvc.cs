/// <summary>
/// Request and response messages carrying the same parent ID, hierarchy string and quest type ID as
/// the all-quests lookup. The response returns a single quest instead of a list. Each message
/// writes base members first and its own fields after, then reads them back in matching order.
/// </summary>
public class GSFGetQuestFromParentSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFOID parentId;
    public string parentHierarchy;
    public GSFOID questTypeID;

    public GSFRequest(GSFOID parentId, string parentHierarchy, GSFOID questTypeID)
    {
      this.parentId = parentId;
      this.parentHierarchy = parentHierarchy;
      this.questTypeID = questTypeID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(parentId);
      // Order is parentId, parentHierarchy, questTypeID. The reads below follow it one for one.
      output.Write(parentHierarchy);
      output.Write(questTypeID);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      parentId = (GSFOID)input.ReadObject(typeof(GSFOID));
      parentHierarchy = input.ReadString();
      questTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// A single quest object, null until deserialized.
    /// </summary>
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
      // Read with ReadObject and cast to GSFQuest. The cast throws if the stream yields another
      // object type.
      quest = (GSFQuest)input.ReadObject(typeof(GSFQuest));
    }
  }
}
