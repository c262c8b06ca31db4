/// <summary>
/// Request and response messages for fetching recent NPC interaction histories. The request carries
/// a list of object type IDs and a limit, and the response carries a list of interaction history
/// objects. Unlike the other messages here, both nested types derive from GSFUserService's request
/// and response bases, so their base members come from that class.
/// </summary>
public class GSFGetRecentNpcInteractionsSvc : GSFClientService
{
  /// <summary>
  /// The base call in each serialization method runs GSFUserService.GSFRequest's version, not
  /// GSFClientService's.
  /// </summary>
  public class GSFRequest : GSFUserService.GSFRequest
  {
    public System.Collections.Generic.List<int> objectTypeIDs;
    public int limit;

    public GSFRequest(System.Collections.Generic.List<int> objectTypeIDs, int limit)
    {
      this.objectTypeIDs = objectTypeIDs;
      this.limit = limit;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(objectTypeIDs);
      output.Write(limit);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      // The ints arrive through ReadValueList as objects. Each one is unboxed with (int)item,
      // which throws InvalidCastException if an item is not a boxed int. The results are collected
      // into a new list before the field is assigned.
      System.Collections.Generic.List<int> typeIDs = new System.Collections.Generic.List<int>();
      foreach (object item in input.ReadValueList(typeof(int)))
      {
        typeIDs.Add((int)item);
      }
      objectTypeIDs = typeIDs;
      // limit is read after the list because the writes above send objectTypeIDs first.
      limit = input.ReadInt();
    }
  }

  public class GSFResponse : GSFUserService.GSFResponse
  {
    public System.Collections.Generic.List<GSFPlayerNpcInteractionHistory> playerNpcInteractionHistories;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(playerNpcInteractionHistories);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      playerNpcInteractionHistories = input.ReadObjectList<GSFPlayerNpcInteractionHistory>();
    }
  }
}
