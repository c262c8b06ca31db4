/*
 * Request and response messages for fetching quests by an NPC ID and a quest type ID. Base members
 * are written first, then the two IDs, and read back in that same order. The response carries a
 * list of quests.
 */
using System.Collections.Generic;

public class GSFGetQuestsSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFOID npcID;
    public GSFOID questTypeID;

    /// <summary>
    /// Stores both IDs as given. The order of the two fields matters only on the wire, where npcID
    /// always precedes questTypeID.
    /// </summary>
    public GSFRequest(GSFOID npcID, GSFOID questTypeID)
    {
      this.npcID = npcID;
      this.questTypeID = questTypeID;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(npcID);
      output.Write(questTypeID);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      // Both reads use typeof(GSFOID). Only their position tells the two IDs apart, so this order
      // must match the writes above.
      npcID = (GSFOID)input.ReadObject(typeof(GSFOID));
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
