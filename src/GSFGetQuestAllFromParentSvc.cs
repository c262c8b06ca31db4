/*
 * Request and response messages for fetching all quests under a parent. The request names the
 * parent by an ID plus a hierarchy string and a quest type ID. Both messages write base members
 * first and their own fields after, and read them back in the same order. The response carries a
 * list of quests.
 */
using System.Collections.Generic;

public class GSFGetQuestAllFromParentSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFOID parentId;
    /// <summary>
    /// Plain string sent with Write and read back with ReadString. Any value, including null, is
    /// passed through without checks.
    /// </summary>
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
      // The string sits between the two IDs on the wire. DeserializeMembers reads it in that
      // middle position.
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
    public System.Collections.Generic.List<GSFQuest> quests;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(quests);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      quests = input.ReadObjectList<GSFQuest>();
    }
  }
}
