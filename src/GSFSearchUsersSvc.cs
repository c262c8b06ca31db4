/// <summary>
/// Searches players by email, name, a user ID string and a tier, with flags for findable-only and
/// exact matching plus a page and page size, and returns a list of other-player detail records.
/// Fields go out after the base ones in declaration order and are read back the same way.
/// </summary>
public class GSFSearchUsersSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string email;
		public string name;
		public string gasUserID;
		public bool findableOnly;
		public GSFOID tierID;
		public int page;
		public int pageSize;
		public bool exactMatch;

		public GSFRequest(string email, string name, string gasUserID, bool findableOnly, GSFOID tierID, int page, int pageSize, bool exactMatch)
		{
			this.email = email;
			this.name = name;
			this.gasUserID = gasUserID;
			this.findableOnly = findableOnly;
			this.tierID = tierID;
			this.page = page;
			this.pageSize = pageSize;
			this.exactMatch = exactMatch;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(email);
			output.Write(name);
			output.Write(gasUserID);
			output.Write(findableOnly);
			output.Write(tierID);
			output.Write(page);
			output.Write(pageSize);
			output.Write(exactMatch);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			email = input.ReadString();
			name = input.ReadString();
			// Three strings are read in a row, so email, name and gasUserID depend purely on
			// position; swapping any two writes would place, for example, a name in the email
			// field on the other side.
			gasUserID = input.ReadString();
			findableOnly = input.ReadBool();
			tierID = (GSFOID)input.ReadObject(typeof(GSFOID));
			page = input.ReadInt();
			pageSize = input.ReadInt();
			exactMatch = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Holds the records read with ReadObjectList&lt;GSFOtherPlayerDetails&gt;.
		/// </summary>
		public System.Collections.Generic.List<GSFOtherPlayerDetails> players;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(players);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			players = input.ReadObjectList<GSFOtherPlayerDetails>();
		}
	}
}
