
/// <summary>
/// Extends the player inventory object with player and avatar identifiers and an outfit number,
/// serialized after the inherited inventory members in that order.
/// </summary>
public class GSFPlayerAvatarOutfit : GSFPlayerInventoryObject
{
    public GSFOID playerId;
    public GSFOID playerAvatarId;
    public short outfitNo;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        // Base inventory members come first, so the three outfit fields always follow them in the
        // stream.
        base.SerializeMembers (protocol, output);
        output.Write (playerId);
        output.Write (playerAvatarId);
        output.Write (outfitNo);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        playerId = (GSFOID)input.ReadObject (typeof(GSFOID));
        playerAvatarId = (GSFOID)input.ReadObject (typeof(GSFOID));
        // Read with ReadShort to match the short written for outfitNo.
        outfitNo = input.ReadShort ();
    }
}
