/// <summary>
/// Sends an avatar identifier followed by raw image bytes and expects only base response fields
/// back.
/// </summary>
public class GSFSaveAvatarImageSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerAvatarID;
		public byte[] imageData;

		public GSFRequest(GSFOID playerAvatarID, byte[] imageData)
		{
			this.playerAvatarID = playerAvatarID;
			this.imageData = imageData;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerAvatarID);
			output.Write(imageData);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerAvatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
			// Reads the bytes with ReadByteArray, the counterpart of writing the byte[] field; the
			// identifier must come first.
			imageData = input.ReadByteArray();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
	}
}
