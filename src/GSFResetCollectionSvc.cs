/// <summary>
/// Sends one object identifier and reads back a single boolean, each after its base-class fields.
/// </summary>
public class GSFResetCollectionSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID objectID;

		public GSFRequest(GSFOID objectID)
		{
			this.objectID = objectID;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(objectID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Reads the identifier as a GSFOID object, the sole field following the base request
			// data.
			objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// Filled only from the bool read in DeserializeMembers; a response built locally without
		/// reading keeps the default false.
		/// </summary>
		public bool isDropped;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(isDropped);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			isDropped = input.ReadBool();
		}
	}
}
