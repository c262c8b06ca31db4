/// <summary>
/// Sends three object IDs and a transactionType string; the response adds no fields and carries
/// only its base members. The request writes its base members first, then its four fields, and
/// reads them back in that order.
/// </summary>
public class GSFFinalizeQuestTransactionSvc : GSFClientService
{
	public GSFFinalizeQuestTransactionSvc()
	{ }

	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerQuestID;
		public GSFOID questID;
		public GSFOID locationID;
		public string transactionType;

		public GSFRequest( GSFOID playerQuestID, GSFOID questID, GSFOID locationID, string transactionType ) : base()
		{
			this.playerQuestID = playerQuestID;
			this.questID = questID;
			this.locationID = locationID;
			this.transactionType = transactionType;
		}

		public override void SerializeMembers( ProtocolType protocol, GSFIProtocolOutput output )
		{
			base.SerializeMembers( protocol, output );
			output.Write( playerQuestID );
			output.Write( questID );
			output.Write( locationID );
			output.Write( transactionType );
		}

		public override void DeserializeMembers( ProtocolType protocol, GSFIProtocolInput input )
		{
			base.DeserializeMembers( protocol, input );
			playerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
			questID = (GSFOID)input.ReadObject(typeof(GSFOID));
			locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
			// transactionType is read last, as a plain string. These classes store whatever string
			// arrives and do not check its value.
			transactionType = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse() : base()
		{ }
	}
}
