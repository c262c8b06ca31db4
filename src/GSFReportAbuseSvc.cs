/// <summary>
/// Sends an abuse report built from an infraction type, a subject, free-text details, the reported
/// player and a chat flag, and receives the identifier assigned to the stored report. Each side
/// writes base fields first and then its own in declaration order.
/// </summary>
public class GSFReportAbuseSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID infractionTypeID;
		public string subject;
		public string details;
		public GSFOID playerID;
		public bool isChat;

		public GSFRequest(GSFOID infractionTypeID, string subject, string details, GSFOID playerID, bool isChat)
		{
			this.infractionTypeID = infractionTypeID;
			this.subject = subject;
			this.details = details;
			this.playerID = playerID;
			this.isChat = isChat;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(infractionTypeID);
			output.Write(subject);
			output.Write(details);
			output.Write(playerID);
			output.Write(isChat);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			// Two strings and two GSFOID values alternate here, so each read call must match the
			// type written at the same position; reading details before subject, for example,
			// would swap the two texts without any error.
			infractionTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
			subject = input.ReadString();
			details = input.ReadString();
			playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			isChat = input.ReadBool();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFOID abuseReportID;

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(abuseReportID);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			abuseReportID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}
