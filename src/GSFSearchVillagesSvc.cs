/// <summary>
/// Searches villages by name with paging and a private-village flag, and returns a page of village
/// records with page, page count, total count and a name string. Each message writes base fields
/// first and then its own.
/// </summary>
public class GSFSearchVillagesSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string name;
		public int page;
		public int pageSize;
		public bool privateVillage;

		public GSFRequest(string name, int page, int pageSize, bool privateVillage)
		{
			this.name = name;
			this.page = page;
			this.pageSize = pageSize;
			this.privateVillage = privateVillage;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(name);
			output.Write(page);
			output.Write(pageSize);
			output.Write(privateVillage);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			name = input.ReadString();
			page = input.ReadInt();
			pageSize = input.ReadInt();
			privateVillage = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFVillage> villages;
		public int page;
		public int pageCount;
		public int totalCount;
		/// <summary>
		/// The response has its own name field, written last after the three ints and separate from
		/// the request's name.
		/// </summary>
		public string name;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(villages);
			output.Write(page);
			output.Write(pageCount);
			output.Write(totalCount);
			output.Write(name);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			villages = input.ReadObjectList<GSFVillage>();
			// Three ints follow the list; with page 2, pageCount 5 and totalCount 93 sent, any
			// other read order would shuffle these numbers silently.
			page = input.ReadInt();
			pageCount = input.ReadInt();
			totalCount = input.ReadInt();
			name = input.ReadString();
		}
	}
}
