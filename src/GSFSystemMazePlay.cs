		
/// <summary>
/// A record of a player playing a system maze
/// </summary>
public class GSFSystemMazePlay : MelsaVoObject {
    /// <summary>
    /// the maze being played, possbily through a join
    /// </summary>
    public GSFOID systemMazeId;
    /// <summary>
    /// the player who is playing this maze
    /// </summary>
    public GSFOID playerId;
    /// <summary>
    /// the avatar used by the player while the played played this maze
    /// </summary>
    public GSFOID playerAvatarId;
    /// <summary>
    /// the amount of time, in seconds, the player took to complete this maze
    /// </summary>
    public short mazeTime;
    /// <summary>
    /// the score achieved by the player on this maze
    /// </summary>
    public short score;
    /// <summary>
    /// the training play mode rating
    /// </summary>
    public short rating;
    /// <summary>
    /// indicates if the play this play record should be counted towards checking
    /// off the user accessible system maze 
    /// </summary>
    public bool isCheckedOff;

    /// <summary>
    /// Constructs a new GSFSystemMazePlay.
    /// </summary>
    public GSFSystemMazePlay() 
        : base() {
    }

    /// <summary>
    /// Serializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="output">The output stream.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);

        // The three IDs come first, then the three shorts, then the flag.
        output.Write(this.systemMazeId);
        output.Write(this.playerId);
        output.Write(this.playerAvatarId);
        // The maze time is in seconds and fits a short, so at most 32767 seconds.
        output.Write(this.mazeTime);
        // The score here is a short, while the score on the system maze is an int.
        output.Write(this.score);
        output.Write(this.rating);
        output.Write(this.isCheckedOff);
    }

    /// <summary>
    /// Deserializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="input">The input stream.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        
        this.systemMazeId = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.playerAvatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
        // The reads mirror the writes, including the short widths.
        this.mazeTime = input.ReadShort();
        this.score = input.ReadShort();
        this.rating = input.ReadShort();
        this.isCheckedOff = input.ReadBool();
    }
}
