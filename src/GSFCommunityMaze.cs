/// <summary>
/// Describes a community maze. It holds a name, a size, thumbnail image bytes and an effective
/// timestamp, plus short counters for rooms, tubes, plays and inappropriate reports. It also holds
/// an approval flag, the source player maze id and its list of pieces. SerializeMembers and
/// DeserializeMembers walk these fields in the same order.
/// </summary>
public class GSFCommunityMaze : MelsaVoObject {
    public string name;
    public int size;
    public byte[] thumbnail;
    public System.Nullable<System.DateTime> effectiveTimestamp;
    public short numRooms;
    public short numTubes;
    public short numPlays;
    public short inappropCount;
    public bool isApproved;
    public GSFOID playerMazeId;
    public System.Collections.Generic.List<GSFCommunityMazePiece> mazePieces;
    public GSFCommunityMaze() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(name);
        output.Write(size);
        output.Write(thumbnail);
        output.Write(effectiveTimestamp);
        // The four counters are shorts read with ReadShort, so each holds at most 32767. They must
        // stay shorts on both sides to keep the wire layout matched.
        output.Write(numRooms);
        output.Write(numTubes);
        output.Write(numPlays);
        output.Write(inappropCount);
        output.Write(isApproved);
        output.Write(playerMazeId);
        output.Write(mazePieces);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        name = input.ReadString();
        size = input.ReadInt();
        thumbnail = input.ReadByteArray();
        effectiveTimestamp = input.ReadUtcDate();
        numRooms = input.ReadShort();
        numTubes = input.ReadShort();
        numPlays = input.ReadShort();
        inappropCount = input.ReadShort();
        isApproved = input.ReadBool();
        playerMazeId = (GSFOID)input.ReadObject(typeof(GSFOID));
        // mazePieces is last on the wire and is read as a list of GSFCommunityMazePiece objects.
        mazePieces = input.ReadObjectList<GSFCommunityMazePiece>();
    }
}
