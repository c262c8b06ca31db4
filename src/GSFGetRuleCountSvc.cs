/// <summary>
/// Request and response messages for one rule count query. The request sends three IDs, an
/// expression string, an owner ID and an evaluate flag. The response returns an instance ID, a
/// template ID and a long count. Each message writes its base members first and its own fields in a
/// fixed order. DeserializeMembers reads them back in that identical order.
/// </summary>
public class GSFGetRuleCountSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    public GSFOID instanceID;
    public GSFOID templateID;
    public GSFOID locationID;
    public string expression;
    public GSFOID ownerID;
    public bool evaluate;

    /// <summary>
    /// Assigns the six arguments unchanged. Null IDs or a null expression are passed on to
    /// serialization without checks.
    /// </summary>
    public GSFRequest(GSFOID instanceID, GSFOID templateID, GSFOID locationID, string expression, GSFOID ownerID, bool evaluate)
    {
      this.instanceID = instanceID;
      this.templateID = templateID;
      this.locationID = locationID;
      this.expression = expression;
      this.ownerID = ownerID;
      this.evaluate = evaluate;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      // Four GSFOID writes share this sequence. Only their order separates instanceID, templateID,
      // locationID and ownerID on the wire, so these writes and the reads below must stay aligned.
      output.Write(instanceID);
      output.Write(templateID);
      output.Write(locationID);
      output.Write(expression);
      output.Write(ownerID);
      output.Write(evaluate);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
      templateID = (GSFOID)input.ReadObject(typeof(GSFOID));
      locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
      expression = input.ReadString();
      ownerID = (GSFOID)input.ReadObject(typeof(GSFOID));
      evaluate = input.ReadBool();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// The response repeats the instance and template IDs alongside the count.
    /// </summary>
    public GSFOID instanceID;
    public GSFOID templateID;
    public long count;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(instanceID);
      output.Write(templateID);
      output.Write(count);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
      templateID = (GSFOID)input.ReadObject(typeof(GSFOID));
      // count is a long, written with Write and read with ReadLong, after the two IDs.
      count = input.ReadLong();
    }
  }
}
