/*
 * Fetches the themes of one store. The request writes a single store ID after its base members,
 * and the response returns a list of store themes decoded with ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetStoreThemesSvc : GSFClientService
{
	/// <summary>
	/// Both messages in this class extend GSFService's request and response bases, not
	/// GSFClientService's, so the base members they write come from there.
	/// </summary>
	public class GSFRequest : GSFService.GSFRequest
	{
		public GSFOID storeID;
		public GSFRequest(GSFOID storeID)
		{
			this.storeID = storeID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.storeID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.storeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	public class GSFResponse : GSFService.GSFResponse
	{
		public List<GSFStoreTheme> storeThemes;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.storeThemes);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.storeThemes = input.ReadObjectList<GSFStoreTheme>();
		}
	}
}
