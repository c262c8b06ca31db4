/*
 * Pairs raw picture bytes with a name; the byte array is written and read whole through the
 * byte-array methods, before the name.
 */
using UnityEngine;

public class GSFMazeThumbnail : MelsaVoObject
{
	public byte[] picture;
	public string name;
	
	public GSFMazeThumbnail()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(picture);
		output.Write(name);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		picture = input.ReadByteArray();
		name = input.ReadString();
	}
	
}
