/*
 * Asks for the roles in one village, identified by a village ID, and receives a list of village
 * role player entries. Each message writes its base members and then its single field, and reads
 * them back in the same order. The request casts the ReadObject result to the ID type, and the
 * response decodes its list with ReadObjectList.
 */
using System.Collections.Generic;

public class GSFGetVillageRolesSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID villageID;
		public GSFRequest(GSFOID villageID)
		{
			this.villageID = villageID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.villageID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFVillageRolePlayer> villageRolePlayers;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.villageRolePlayers);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.villageRolePlayers = input.ReadObjectList<GSFVillageRolePlayer>();
		}
	}
}
