/// <summary>
/// Sends a name string and receives a list of GSFNPC objects. Unlike the other services here, its
/// nested request and response derive from GSFUserService's request and response classes. As a
/// result, the base members written first are those of GSFUserService.
/// </summary>
public class GSFFindNpcsByNameSvc : GSFClientService
{
	public GSFFindNpcsByNameSvc()
	{ }

	public class GSFRequest : GSFUserService.GSFRequest
	{
		public string name;

		public GSFRequest( string name ) : base()
		{
			this.name = name;
		}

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

	public class GSFResponse : GSFUserService.GSFResponse
	{
		public System.Collections.Generic.List<GSFNPC> npcs;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( npcs );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			// The list is read with ReadObjectList<GSFNPC>, matching the List<GSFNPC> that
			// SerializeMembers writes.
			npcs = input.ReadObjectList<GSFNPC>();
		}
	}
}
