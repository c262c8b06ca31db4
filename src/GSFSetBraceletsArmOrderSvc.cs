/*
 * Sends a single list of GSFOIDs and expects only the base response members back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

/// <summary>
/// Set the bracelets arm order
/// </summary>
public class GSFSetBraceletsArmOrderSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public List<GSFOID> orderedBraceletStems;

		/// <summary>
		/// The list reference is stored as passed, not copied, so changes the caller makes to it
		/// before serialization are also sent.
		/// </summary>
		public GSFRequest(List<GSFOID> orderedBraceletStems)
		{
			this.orderedBraceletStems = orderedBraceletStems;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(orderedBraceletStems);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			orderedBraceletStems = input.ReadObjectList<GSFOID>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse()
		{
		}
	}
}
