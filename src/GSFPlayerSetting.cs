/// <summary>
/// Stores one named string setting for a player and serializes it after the members of
/// GSFPlayerInventoryObject. settingName and value are both strings, so swapping their order would
/// still read without error but exchange their contents.
/// </summary>
public class GSFPlayerSetting : GSFPlayerInventoryObject
{
    public GSFOID playerID;
    public string settingName;
    public string value;

    public GSFPlayerSetting()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.playerID);
        output.Write(this.settingName);
        output.Write(this.value);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.playerID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.settingName = input.ReadString();
        this.value = input.ReadString();
    }
}
