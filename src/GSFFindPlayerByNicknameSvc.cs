/// <summary>
/// Sends a nickname with page and pageSize ints and receives two lists, players and onlineStatuses.
/// Each class writes its base members first, then its own fields, and reads them back in that same
/// order.
/// </summary>
public class GSFFindPlayerByNicknameSvc : GSFClientService
{
	public GSFFindPlayerByNicknameSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string nickname;
		public int page;
		public int pageSize;

		public GSFRequest( string nickname, int page, int pageSize ) : base()
		{
			this.nickname = nickname;
			this.page = page;
			this.pageSize = pageSize;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( nickname );
			// page and pageSize are two ints written back to back. Both are read with ReadInt, so
			// swapping them on either side would not be detected.
			output.Write( page );
			output.Write( pageSize );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			nickname = input.ReadString();
			page = input.ReadInt();
			pageSize = input.ReadInt();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFPlayer> players;
		/// <summary>
		/// Declared as a list of GSFOID values and read with ReadObjectList&lt;GSFOID&gt; directly
		/// after the players list.
		/// </summary>
		public System.Collections.Generic.List<GSFOID> onlineStatuses;

		public GSFResponse() : base()
		{ }

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( players );
			output.Write( onlineStatuses );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			players = input.ReadObjectList<GSFPlayer>();
			onlineStatuses = input.ReadObjectList<GSFOID>();
		}
	}
}
