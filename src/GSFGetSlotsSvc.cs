/*
 * Requests the slot list with an empty request, which serializes only its base members. The
 * response reads the slots back as one list through ReadObjectList after its own base members.
 */
using System.Collections.Generic;

public class GSFGetSlotsSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFRequest()
		{
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public List<GSFSlot> slots;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.slots);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.slots = input.ReadObjectList<GSFSlot>();
		}
	}
}
