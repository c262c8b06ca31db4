/// <summary>
/// Holds one experience level's bounds: a short level number plus experience and play-time ranges
/// stored as ints. It carries them over the protocol stream. Base members go first, then the five
/// fields, and DeserializeMembers must read them in the same order and with the same widths that
/// SerializeMembers writes them.
/// </summary>
public class GSFPlayerExperienceLevel : GSFAssetContainer
{
    public short level;
    public int minExperienceValue;
    public int maxExperienceValue;
    public int minPlayTimeMinutes;
    public int maxPlayTimeMinutes;

    public GSFPlayerExperienceLevel()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.level);
        output.Write(this.minExperienceValue);
        output.Write(this.maxExperienceValue);
        output.Write(this.minPlayTimeMinutes);
        output.Write(this.maxPlayTimeMinutes);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.level = input.ReadShort();
        this.minExperienceValue = input.ReadInt();
        this.maxExperienceValue = input.ReadInt();
        this.minPlayTimeMinutes = input.ReadInt();
        this.maxPlayTimeMinutes = input.ReadInt();
    }
}
