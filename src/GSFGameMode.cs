/// <summary>
/// Extends an asset container with one name string, written after the base members and read back
/// with ReadString.
/// </summary>
public class GSFGameMode : GSFAssetContainer
{
	public string name;

	public GSFGameMode()
	{ }

	public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
	{
		base.SerializeMembers( protocol, output );
		output.Write( name );
	}

	public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
	{
		base.DeserializeMembers( protocol, input );
		name = input.ReadString();
	}
}
