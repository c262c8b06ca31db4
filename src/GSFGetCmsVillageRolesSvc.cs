/// <summary>
/// Returns village roles in pages: after the base members, the response carries the role list
/// followed by three integers for the page, the page count and the total count.
/// </summary>
public class GSFGetCmsVillageRolesSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public System.Collections.Generic.List<GSFVillageRole> villageRoles;

		public int page;

		public int pageCount;

		public int totalCount;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.villageRoles);
			output.Write(this.page);
			output.Write(this.pageCount);
			output.Write(this.totalCount);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.villageRoles = input.ReadObjectList<GSFVillageRole>();
			// The three ints are read in the order they were written, page, then pageCount, then
			// totalCount; because all are ints, swapping reads would mix up the values without any
			// error.
			this.page = input.ReadInt();
			this.pageCount = input.ReadInt();
			this.totalCount = input.ReadInt();
		}
	}
}
