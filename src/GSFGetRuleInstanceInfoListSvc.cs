/*
 * Sends a list of object IDs with a details flag and receives lists of rule properties and object
 * IDs back. Lists go out through output.Write and come back through ReadObjectList with the
 * element type. Each list is written and read whole, in declared order, after the base members.
 */
using System.Collections.Generic;

public class GSFGetRuleInstanceInfoListSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public List<GSFOID> objectIDs;
		public bool details;
		public GSFRequest(List<GSFOID> objectIDs, bool details)
		{
			this.objectIDs = objectIDs;
			this.details = details;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.objectIDs);
			output.Write(this.details);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.objectIDs = input.ReadObjectList<GSFOID>();
			this.details = input.ReadBool();
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Filled by ReadObjectList on receipt; nothing here ties its length or order to objectIDs.
		/// </summary>
		public List<GSFRuleProperty> properties;
		public List<GSFOID> objectIDs;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.properties);
			output.Write(this.objectIDs);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.properties = input.ReadObjectList<GSFRuleProperty>();
			this.objectIDs = input.ReadObjectList<GSFOID>();
		}
	}
}
