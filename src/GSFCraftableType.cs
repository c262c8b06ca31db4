/// <summary>
/// Serializable object adding one string name to MelsaVoObject, written and read after the base
/// members.
/// </summary>
public class GSFCraftableType : MelsaVoObject
 {
    public string name;

    public GSFCraftableType () : base()
    {
    }

    public override void SerializeMembers (ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers (protocol, output);
        output.Write (name);
    }

    public override void DeserializeMembers (ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers (protocol, input);
        name = input.ReadString ();
    }
}
