/// <summary>
/// Holds three integer coordinates. They are written after the base transport fields in x, y, z
/// order and read back in that same order, so each value returns to its own field.
/// </summary>
public class GSFObjectPosition : GSFTransportObject
{
	public int x;

	public int y;

	public int z;

	public GSFObjectPosition() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.x);
		output.Write(this.y);
		output.Write(this.z);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.x = input.ReadInt();
		this.y = input.ReadInt();
		this.z = input.ReadInt();
	}
}
