/// <summary>
/// Sends a location ID, a building ID, a position and an orientation, and receives a building ID
/// back. Both classes serialize their base members before their own fields and deserialize them in
/// the same order, which keeps the two sides of the stream aligned.
/// </summary>
public class GSFEnterBuildingSvc : GSFClientService
{
	public GSFEnterBuildingSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID locID;
		public GSFOID buildingID;
		public GSFPosition pos;
		public GSFQth orientation;

		public GSFRequest( GSFOID locID, GSFOID buildingID, GSFPosition pos, GSFQth orientation ) : base()
		{
			this.locID = locID;
			this.buildingID = buildingID;
			this.pos = pos;
			this.orientation = orientation;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( locID );
			output.Write( buildingID );
			output.Write( pos );
			output.Write( orientation );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			locID = (GSFOID)input.ReadObject(typeof(GSFOID));
			buildingID = (GSFOID)input.ReadObject(typeof(GSFOID));
			pos = (GSFPosition)input.ReadObject(typeof(GSFPosition));
			// orientation is read as a GSFQth object, a different type from the GSFPosition read
			// just before it; each read names the type it expects.
			orientation = (GSFQth)input.ReadObject(typeof(GSFQth));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// The constructor sets no fields, so buildingID is set only by DeserializeMembers or by
		/// direct assignment.
		/// </summary>
		public GSFOID buildingID;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( buildingID );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			buildingID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}
