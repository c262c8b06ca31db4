/*
 * Sends an avatar ID, an avatar outfit ID and a short outfit number, and gets back a single bool
 * flag. The fields go out after the base members and are read back in the same order.
 */
using System.Data.Common;

public class GSFSetCurrentOutfitSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerAvatarId;
		public GSFOID playerAvatarOutfitId;
		/// <summary>
		/// The outfit number is sent as a 16-bit short and read with ReadShort, so widening it on
		/// only one side would change how many bytes are read.
		/// </summary>
		public short outfitNo;

		public GSFRequest(GSFOID playerAvatarId, GSFOID playerAvatarOutfitId, short outfitNo)
		{
			this.playerAvatarId = playerAvatarId;
			this.playerAvatarOutfitId = playerAvatarOutfitId;
			this.outfitNo = outfitNo;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerAvatarId);
			output.Write(playerAvatarOutfitId);
			output.Write(outfitNo);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerAvatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
			playerAvatarOutfitId = (GSFOID)input.ReadObject(typeof(GSFOID));
			outfitNo = input.ReadShort();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		/// <summary>
		/// This flag is filled by ReadBool and stays false on a response that has only been
		/// constructed.
		/// </summary>
		public bool isUpdated;

		public GSFResponse()
		{
		}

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
