/*
 * Holds a name and an integer value and round-trips them through the protocol streams. The base
 * members are written first, then name and value, and they are read back in that same order.
 */
using System;

public class GSFAction : MelsaVoObject
{
    public String name;
    public int value;
	
    public GSFAction()
    {
		
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(name);
        output.Write(value);
    }
	
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        name = input.ReadString();
        value = input.ReadInt();
    }
	
}
