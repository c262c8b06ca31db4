/*
 * Links a player to an achievement with an ordinal and creation date, serialized after the base
 * members in the order achievement, playerID, ordinal, createDate and read back the same way.
 */
using System;

public class GSFPlayerAchievement : MelsaVoObject
{
    public GSFAchievement achievement;
    public GSFOID playerID;
    /// <summary>
    /// A short on the wire, written as a short and read with ReadShort.
    /// </summary>
    public short ordinal;
    public DateTime? createDate;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (achievement);
        output.Write (playerID);
        output.Write (ordinal);
        output.Write (createDate);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        achievement = (GSFAchievement)input.ReadObject (typeof(GSFAchievement));
        playerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        ordinal = input.ReadShort ();
        createDate = input.ReadUtcDate ();
    }
}
