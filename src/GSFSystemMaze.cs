		
/// <summary>
/// A maze provided by the system
/// </summary>
public class GSFSystemMaze : GSFAssetContainer {
    /// <summary>
    /// maze time
    /// </summary>
    public short mazeTime;
    /// <summary>
    /// player score
    /// </summary>
    public int score;
    /// <summary>
    /// type of race
    /// </summary>
    public GSFRaceMode raceMode;
    /// <summary>
    /// type of game
    /// </summary>
    public GSFGameMode gameMode;
    /// <summary>
    /// is the maze unlockable
    /// </summary>
    public bool isUnlockable;
    /// <summary>
    /// the id of the zone containing this maze
    /// </summary>
    public GSFOID zoneId;
    /// <summary>
    /// the quest associated with this maze
    /// </summary>
    public GSFOID questId;
    /// <summary>
    /// the maze result set containing this maze
    /// </summary>
    public GSFOID mazeSetId;
    /// <summary>
    /// how many times can this maze be played by a single player
    /// </summary>
    public int dailyLimit;
    /// <summary>
    /// the order number of this maze in a list of mazes
    /// </summary>
    public int ordinal;
    /// <summary>
    /// the maze name
    /// </summary>
    public string name;

    /// <summary>
    /// Constructs a new GSFSystemMaze.
    /// </summary>
    public GSFSystemMaze() 
        : base() {
    }

    /// <summary>
    /// Serializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="output">The output stream.</param>
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);

        // The maze time is a short, so it only holds values up to 32767.
        output.Write(this.mazeTime);
        output.Write(this.score);
        // Both modes are written as objects and read back by type, not as ints.
        output.Write(this.raceMode);
        output.Write(this.gameMode);
        output.Write(this.isUnlockable);
        output.Write(this.zoneId);
        output.Write(this.questId);
        output.Write(this.mazeSetId);
        output.Write(this.dailyLimit);
        output.Write(this.ordinal);
        // The name comes last in the wire layout.
        output.Write(this.name);
    }

    /// <summary>
    /// Deserializes data.
    /// </summary>
    /// <param name="protocol">The protocol.</param>
    /// <param name="input">The input stream.</param>
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        
        // The read order must match the write order field for field: short, int, two modes, bool,
        // three IDs, two ints, string.
        this.mazeTime = input.ReadShort();
        this.score = input.ReadInt();
        // The casts depend on the stream holding these mode types at these positions.
        this.raceMode = (GSFRaceMode)input.ReadObject(typeof(GSFRaceMode));
        this.gameMode = (GSFGameMode)input.ReadObject(typeof(GSFGameMode));
        this.isUnlockable = input.ReadBool();
        this.zoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.questId = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.mazeSetId = (GSFOID)input.ReadObject(typeof(GSFOID));
        this.dailyLimit = input.ReadInt();
        this.ordinal = input.ReadInt();
        this.name = input.ReadString();
    }
}
