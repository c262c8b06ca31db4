/*
 * Records an award given to a player's avatar: creation time, player, avatar and award object
 * identifiers, a quantity and a viewed flag, written after the base members and read back in the
 * same order.
 */
using System;

public class GSFPlayerAvatarAwardItem : MelsaVoObject
{
    public DateTime? createTS;
    public GSFOID playerID;
    public GSFOID playerAvatarID;
    public GSFOID awardObjectID;
    /// <summary>
    /// Plain int with no range check here; its value comes straight from the stream.
    /// </summary>
    public int quantity;
    public bool isAwardViewed;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (createTS);
        output.Write (playerID);
        output.Write (playerAvatarID);
        output.Write (awardObjectID);
        output.Write (quantity);
        output.Write (isAwardViewed);
    }
    /// <summary>
    /// Reads createTS first because SerializeMembers writes it first; the order of the six fields
    /// must match exactly.
    /// </summary>
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        createTS = input.ReadUtcDate ();
        playerID = (GSFOID)input.ReadObject (typeof(GSFOID));
        playerAvatarID = (GSFOID)input.ReadObject (typeof(GSFOID));
        awardObjectID = (GSFOID)input.ReadObject (typeof(GSFOID));
        quantity = input.ReadInt ();
        isAwardViewed = input.ReadBool ();
    }
}
