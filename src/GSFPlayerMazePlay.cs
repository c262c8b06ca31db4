/// <summary>
/// Records one play of a player maze by a player and avatar: time, score, rating and race mode. It
/// carries the record over the protocol stream after the base members.
/// </summary>
public class GSFPlayerMazePlay : MelsaVoObject
{
    public GSFOID playerMazeId;
    public GSFOID playerId;
    public GSFOID playerAvatarId;
    /// <summary>
    /// time, score and rating are shorts, written with the short Write overload and read with
    /// ReadShort. Each holds values from -32768 to 32767 and must not be widened on one side only.
    /// </summary>
    public short time;
    public short score;
    public short rating;
    public GSFRaceMode raceMode;

    public GSFPlayerMazePlay()
        : base()
    {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(this.playerMazeId);
        output.Write(this.playerId);
        output.Write(this.playerAvatarId);
        output.Write(this.time);
        output.Write(this.score);
        output.Write(this.rating);
        output.Write(this.raceMode);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        this.playerMazeId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.playerId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.playerAvatarId = ((GSFOID)input.ReadObject(typeof(GSFOID)));
        this.time = input.ReadShort();
        this.score = input.ReadShort();
        this.rating = input.ReadShort();
        this.raceMode = ((GSFRaceMode)input.ReadObject(typeof(GSFRaceMode)));
    }
}
