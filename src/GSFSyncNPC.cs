/// <summary>
/// Wraps a single GSFScript so it can be carried in the NPC list of GSFUpdateNpcsNotify. It writes
/// the base members and then the script, and reads them back in that order.
/// </summary>
public class GSFSyncNPC : MelsaVoObject
{
    public GSFScript script;
    public GSFSyncNPC()
    {
        
    }
    
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(script);
    }
    
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        script = (GSFScript)input.ReadObject(typeof(GSFScript));
    }
    
}
