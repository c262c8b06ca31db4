/// <summary>
/// Request and response messages for asking for a random world name given a gender string. Each
/// message writes its base members and then its one string, and reads them back in that order.
/// </summary>
public class GSFGetRandomWorldNameSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// Sent and read as a plain string. Its allowed values are not checked here.
    /// </summary>
    public string gender;

    public GSFRequest(string gender)
    {
      this.gender = gender;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(gender);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      gender = input.ReadString();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    /// <summary>
    /// Null until DeserializeMembers reads it with ReadString.
    /// </summary>
    public string worldName;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(worldName);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      worldName = input.ReadString();
    }
  }
}
