/// <summary>
/// Sends a list of invite identifiers in one request, so several invites travel together; the
/// response carries only its base-class fields.
/// </summary>
public class GSFRemoveQuestInviteSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public System.Collections.Generic.List<GSFOID> playerQuestInviteIDs;

		public GSFRequest(System.Collections.Generic.List<GSFOID> playerQuestInviteIDs)
		{
			this.playerQuestInviteIDs = playerQuestInviteIDs;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerQuestInviteIDs);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Reads the list with ReadObjectList<GSFOID>, the counterpart of writing the whole
			// list in one Write call.
			playerQuestInviteIDs = input.ReadObjectList<GSFOID>();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
	}
}
