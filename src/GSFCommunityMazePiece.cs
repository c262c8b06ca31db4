/// <summary>
/// Places one object in a community maze. It holds a position as three doubles, a rotation string,
/// a short ordinal, the placed object's id and the id of its maze.
/// </summary>
public class GSFCommunityMazePiece : MelsaVoObject {
    public double x;
    public double y;
    public double z;
    public string rotation;
    public short ordinal;
    public GSFOID objectId;
    public GSFOID communityMazeId;
    public GSFCommunityMazePiece() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(x);
        output.Write(y);
        output.Write(z);
        // rotation is a string rather than numbers. It is read with ReadString between the
        // coordinates and the ordinal, in the same slot as this write.
        output.Write(rotation);
        output.Write(ordinal);
        output.Write(objectId);
        output.Write(communityMazeId);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        x = input.ReadDouble();
        y = input.ReadDouble();
        z = input.ReadDouble();
        rotation = input.ReadString();
        ordinal = input.ReadShort();
        objectId = (GSFOID)input.ReadObject(typeof(GSFOID));
        communityMazeId = (GSFOID)input.ReadObject(typeof(GSFOID));
    }
}
