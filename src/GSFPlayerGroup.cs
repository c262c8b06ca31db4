/// <summary>
/// Names a player group and its owning player's id and round-trips both through the protocol stream
/// after the base members. name is read first and ownerPlayerId second, matching the write order.
/// </summary>
public class GSFPlayerGroup : MelsaVoObject
{
    public string name;
    public GSFOID ownerPlayerId;

    public GSFPlayerGroup()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.name);
        output.Write(this.ownerPlayerId);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.name = input.ReadString();
        this.ownerPlayerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
    }
}
