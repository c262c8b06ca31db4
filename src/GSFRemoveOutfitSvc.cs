/// <summary>
/// Carries a single outfit identifier from client to service and brings back one flag, with each
/// message writing its base-class fields before its own so both sides share one layout.
/// </summary>
public class GSFRemoveOutfitSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerAvatarOutfitId;

		public GSFRequest(GSFOID playerAvatarOutfitId)
		{
			this.playerAvatarOutfitId = playerAvatarOutfitId;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerAvatarOutfitId);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Reads the identifier back as a GSFOID object after the base fields, mirroring the
			// write order in SerializeMembers.
			playerAvatarOutfitId = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool isUpdated;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(isUpdated);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			isUpdated = input.ReadBool();
		}
	}
}
