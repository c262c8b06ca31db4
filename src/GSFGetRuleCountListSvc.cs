/*
 * Request and response messages that send lists of item IDs and expression strings with an owner
 * ID and an evaluate flag. The response returns a list of ID/long pairs. Both messages write base
 * members first, then their own fields, and read them in that same order.
 */
using System.Collections.Generic;

public class GSFGetRuleCountListSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// Both lists are stored by reference, so the caller's later changes to them appear in the
    /// serialized request.
    /// </summary>
    public System.Collections.Generic.List<GSFOID> items;
    public System.Collections.Generic.List<string> expressions;
    public GSFOID ownerID;
    public bool evaluate;

    public GSFRequest(System.Collections.Generic.List<GSFOID> items, System.Collections.Generic.List<string> expressions, GSFOID ownerID, bool evaluate)
    {
      this.items = items;
      this.expressions = expressions;
      this.ownerID = ownerID;
      this.evaluate = evaluate;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      // Order is items, expressions, ownerID, evaluate. DeserializeMembers reads the two lists
      // with ReadObjectList, then the ID and the bool.
      output.Write(items);
      output.Write(expressions);
      output.Write(ownerID);
      output.Write(evaluate);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      items = input.ReadObjectList<GSFOID>();
      expressions = input.ReadObjectList<string>();
      ownerID = (GSFOID)input.ReadObject(typeof(GSFOID));
      evaluate = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// Null until DeserializeMembers reads the pair list from input.
    /// </summary>
    public System.Collections.Generic.List<GSFOIDLongPair> itemPairs;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(itemPairs);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      itemPairs = input.ReadObjectList<GSFOIDLongPair>();
    }
  }
}
