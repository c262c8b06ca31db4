/// <summary>
/// Sends a village, an item, a position and a rotation string; the response carries nothing beyond
/// its base fields.
/// </summary>
public class GSFRemoveVillageItemSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID villageID;
		public GSFOID itemID;
		public GSFPosition position;
		/// <summary>
		/// Rotation travels as a string, written and read with the string calls rather than as a
		/// structured object like position.
		/// </summary>
		public string rotation;

		public GSFRequest(GSFOID villageID, GSFOID itemID, GSFPosition position, string rotation)
		{
			this.villageID = villageID;
			this.itemID = itemID;
			this.position = position;
			this.rotation = rotation;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(villageID);
			output.Write(itemID);
			output.Write(position);
			output.Write(rotation);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
			itemID = (GSFOID)input.ReadObject(typeof(GSFOID));
			// Position is read as a GSFPosition object, matching the object write above.
			position = (GSFPosition)input.ReadObject(typeof(GSFPosition));
			rotation = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
	}
}
