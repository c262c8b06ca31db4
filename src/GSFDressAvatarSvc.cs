/// <summary>
/// Carries three object IDs in a request and a single bool in a response. Each class moves its data
/// to and from a protocol stream through a SerializeMembers and DeserializeMembers pair. Both
/// overrides handle the base-class members first, so the fields declared here always follow them on
/// the wire.
/// </summary>
public class GSFDressAvatarSvc : GSFClientService
{
	public GSFDressAvatarSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID inventoryID;
		public GSFOID playerAvatarID;
		public GSFOID slotID;

		public GSFRequest( GSFOID inventoryID, GSFOID playerAvatarID, GSFOID slotID ) : base()
		{
			this.inventoryID = inventoryID;
			this.playerAvatarID = playerAvatarID;
			this.slotID = slotID;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( inventoryID );
			output.Write( playerAvatarID );
			output.Write( slotID );
		}

		/// <summary>
		/// Reads the three IDs back in the same order SerializeMembers wrote them. All three share
		/// the GSFOID type, so swapping two reads would not fail; it would quietly assign one ID to
		/// another field.
		/// </summary>
		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerAvatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
			slotID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool isUpdated;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( isUpdated );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			isUpdated = input.ReadBool();
		}
	}
}
