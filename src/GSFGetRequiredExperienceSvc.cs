/// <summary>
/// Request and response messages for looking up what a given level requires. The request sends one
/// short level. The response reads back four ints followed by a player experience level object. All
/// fields follow the base members in a fixed order.
/// </summary>
public class GSFGetRequiredExperienceSvc : GSFClientService
{
  public class GSFRequest : GSFClientService.GSFRequest
  {
    /// <summary>
    /// A short is written here and read back with ReadShort. Changing the field type would require
    /// changing both calls.
    /// </summary>
    public short level;

    public GSFRequest(short level)
    {
      this.level = level;
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      output.Write(level);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      level = input.ReadShort();
    }
  }

  public class GSFResponse : GSFClientService.GSFResponse
  {
    public int minExperience;
    public int maxExperience;
    public int minTimePlayed;
    public int maxTimePlayed;
    public GSFPlayerExperienceLevel playerExperienceLevel;

    public GSFResponse()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
      base.SerializeMembers(protocol, output);
      // Order is minExperience, maxExperience, minTimePlayed, maxTimePlayed, then the level
      // object. All four ints share one type, so a reordering would go unnoticed and simply swap
      // values.
      output.Write(minExperience);
      output.Write(maxExperience);
      output.Write(minTimePlayed);
      output.Write(maxTimePlayed);
      output.Write(playerExperienceLevel);
    }

    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
      base.DeserializeMembers(protocol, input);
      minExperience = input.ReadInt();
      maxExperience = input.ReadInt();
      minTimePlayed = input.ReadInt();
      maxTimePlayed = input.ReadInt();
      // The object is read last and cast to GSFPlayerExperienceLevel, matching its position as the
      // final write.
      playerExperienceLevel = (GSFPlayerExperienceLevel)input.ReadObject(typeof(GSFPlayerExperienceLevel));
    }
  }
}
