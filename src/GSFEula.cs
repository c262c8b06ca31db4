/// <summary>
/// Extends an asset container with a ptag string and an int version. Both are written after the
/// base members and read back in the same order.
/// </summary>
public class GSFEula : GSFAssetContainer
{
	public string ptag;
	public int version;

	public GSFEula()
	{ }

	public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
	{
		base.SerializeMembers( protocol, output );
		output.Write( ptag );
		output.Write( version );
	}

	public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
	{
		base.DeserializeMembers( protocol, input );
		ptag = input.ReadString();
		version = input.ReadInt();
	}
}
