
/// <summary>
/// Extends the player inventory object with a maze piece, the owning maze, task-completed and
/// locked flags, a feature code string and the player identifier, serialized after the inherited
/// members in that fixed order.
/// </summary>
public class GSFPlayerBuildObject : GSFPlayerInventoryObject
{
    public GSFMazePiece mazePiece;
    public GSFOID playerMazeId;
    public bool isTaskCompleted;
    public bool isLocked;
    public string featureCode;
    public GSFOID playerID;
    /// <summary>
    /// Writes mazePiece as a nested object first; DeserializeMembers must read it first too, or
    /// every following field would be misread.
    /// </summary>
    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (mazePiece);
        output.Write (playerMazeId);
        output.Write (isTaskCompleted);
        output.Write (isLocked);
        output.Write (featureCode);
        output.Write (playerID);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        mazePiece = (GSFMazePiece)input.ReadObject (typeof(GSFMazePiece));
        playerMazeId = (GSFOID)input.ReadObject (typeof(GSFOID));
        // The two flags are read in the same order as written: isTaskCompleted, then isLocked.
        isTaskCompleted = input.ReadBool ();
        isLocked = input.ReadBool ();
        featureCode = input.ReadString ();
        playerID = (GSFOID)input.ReadObject (typeof(GSFOID));
    }
}
