/// <summary>
/// Serializable object adding an integer code, a name, three permission flags and an integer ban
/// length to MelsaVoObject. Fields are written after the base members and read back in the same
/// order with the matching typed readers.
/// </summary>
public class GSFCrispAction : MelsaVoObject
{
    public int code;
    public string name;
    public bool chatSendAllowed;
    public bool chatReceiveAllowed;
    public bool loginAllowed;
    public int banLength;

    public GSFCrispAction () : base()
    {
    }
    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (code);
        output.Write (name);
        output.Write (chatSendAllowed);
        output.Write (chatReceiveAllowed);
        output.Write (loginAllowed);
        output.Write (banLength);
    }
    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        code = input.ReadInt ();
        name = input.ReadString ();
        // The three bools are adjacent and of the same type, so their relative order on both sides
        // is all that tells them apart.
        chatSendAllowed = input.ReadBool ();
        chatReceiveAllowed = input.ReadBool ();
        loginAllowed = input.ReadBool ();
        banLength = input.ReadInt ();
    }
}
