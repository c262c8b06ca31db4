/// <summary>
/// Extends an asset container with a nullable creation date, a position, a rotation string and two
/// object IDs. These are serialized after the base container's members and read back in the same
/// order.
/// </summary>
public class GSFDynamicSurprise : GSFAssetContainer
{
	public System.Nullable<System.DateTime> createDate;
	public GSFObjectPosition objectPosition;
	public string rotation;
	public GSFOID buildingId;
	public GSFOID zoneId;

	public GSFDynamicSurprise()
	{ }

	public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
	{
		base.SerializeMembers( protocol, output );
		// createDate is written as a Nullable<DateTime> and read back through ReadUtcDate rather
		// than ReadObject.
		output.Write( createDate );
		output.Write( objectPosition );
		output.Write( rotation );
		output.Write( buildingId );
		output.Write( zoneId );
	}

	public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
	{
		base.DeserializeMembers( protocol, input );
		createDate = input.ReadUtcDate();
		objectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
		rotation = input.ReadString();
		buildingId = (GSFOID)input.ReadObject(typeof(GSFOID));
		zoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
