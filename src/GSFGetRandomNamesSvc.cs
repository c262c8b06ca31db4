/*
 * Request and response messages for asking for a number of random names of a given name-part type.
 * Base members go first, then the int count and the type string. Both are read back in that order.
 * The response returns a list of strings.
 */
using System.Collections.Generic;

public class GSFGetRandomNamesSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// Sent as an int with Write and read back with ReadInt. No range is checked here, so zero or
    /// negative values are passed through unchanged.
    /// </summary>
    public int amount;
    public string namePartType;

    public GSFRequest(int amount, string namePartType)
    {
      this.amount = amount;
      this.namePartType = namePartType;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(amount);
      output.Write(namePartType);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      // The int comes before the string because the writes above put amount first.
      amount = input.ReadInt();
      namePartType = input.ReadString();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    public System.Collections.Generic.List<string> names;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(names);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      // Strings are read with the same ReadObjectList call used elsewhere for object lists.
      names = input.ReadObjectList<string>();
    }
  }
}
