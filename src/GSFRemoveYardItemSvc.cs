/// <summary>
/// Sends one inventory identifier and reads back a single boolean flag; both messages put
/// base-class fields ahead of their own.
/// </summary>
public class GSFRemoveYardItemSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID inventoryID;

		public GSFRequest(GSFOID inventoryID)
		{
			this.inventoryID = inventoryID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(inventoryID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			inventoryID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Defaults to false until DeserializeMembers fills it from the single bool that follows
		/// the base response fields.
		/// </summary>
		public bool isUpdated;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(isUpdated);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Must be a bool read, matching Write(isUpdated) on the sending side.
			isUpdated = input.ReadBool();
		}
	}
}
