/// <summary>
/// Links one player to one player group by their two ids and sends them over the protocol stream
/// after the base members. Both are read back as GSFOID in the order written, group id first.
/// </summary>
public class GSFPlayerGroupMember : MelsaVoObject
{
    public GSFOID playerGroupId;
    public GSFOID playerId;

    public GSFPlayerGroupMember()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.playerGroupId);
        output.Write(this.playerId);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.playerGroupId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.playerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
    }
}
