/// <summary>
/// Holds one stat level for a player avatar, keyed by a stats type id, plus an object id, and
/// carries it over the protocol stream. The int level sits between the ids, so it must stay third
/// on both the write side and the read side.
/// </summary>
public class GSFPlayerStats : MelsaVoObject
{
    public GSFOID playerAvatarId;
    public GSFOID statsTypeId;
    public int level;
    public GSFOID objectID;

    public GSFPlayerStats()
        : base()
    {
    }

    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.playerAvatarId);
        output.Write(this.statsTypeId);
        output.Write(this.level);
        output.Write(this.objectID);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.playerAvatarId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.statsTypeId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.level = input.ReadInt();
        this.objectID = ((GSFOID)input.ReadObject(typeof(GSFOID)));
    }
}
