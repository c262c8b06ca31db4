
/// <summary>
/// Carries raw image bytes for an avatar identified by playerAvatarID, written after the base
/// members and read back with ReadByteArray.
/// </summary>
public class GSFPlayerAvatarImage : GSFTransportObject
{
    public GSFOID playerAvatarID;
    public byte[] imageData;

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (playerAvatarID);
        output.Write (imageData);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        playerAvatarID = (GSFOID)input.ReadObject (typeof(GSFOID));
        // Bytes are passed through as is; nothing here decodes or checks the image format.
        imageData = input.ReadByteArray ();
    }
}
