/*
 * Request and response messages for fetching quests by a parent ID and a quest type ID. Both
 * messages write base members first, then their fields, and read them in that same order. The
 * response carries a list of quests.
 */
using System.Collections.Generic;

public class GSFGetQuestByParentIDSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFOID parentID;
    public GSFOID questTypeID;

    public GSFRequest(GSFOID parentID, GSFOID questTypeID)
    {
      this.parentID = parentID;
      this.questTypeID = questTypeID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      // parentID is written before questTypeID. Because both are GSFOID values, swapping either
      // the writes or the reads would swap the two IDs silently instead of failing.
      output.Write(parentID);
      output.Write(questTypeID);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      parentID = (GSFOID)input.ReadObject(typeof(GSFOID));
      questTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// Null until DeserializeMembers assigns the list read from input.
    /// </summary>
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
