/// <summary>
/// Looks up subscription info for a user name and player ID. It receives a membership flag, current
/// and previous tier IDs, and creation and expiry dates. Fields follow the base members in declared
/// order on both write and read: the bool comes first in the response, then the two IDs, then the
/// two strings.
/// </summary>
public class GSFGetUserSubscriptionInfoSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string userName;
		public GSFOID playerID;
		public GSFRequest(string userName, GSFOID playerID)
		{
			this.userName = userName;
			this.playerID = playerID;
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.userName);
			output.Write(this.playerID);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.userName = input.ReadString();
			this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool isMembershipSubscription;
		public GSFOID curTierID;
		public GSFOID prevTierID;
		/// <summary>
		/// Both dates travel as plain strings through Write and ReadString, not as DateTime values,
		/// so any parsing or format checking falls to the code that reads them.
		/// </summary>
		public string createDate;
		public string expiryDate;
		public GSFResponse()
		{
		}
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(this.isMembershipSubscription);
			output.Write(this.curTierID);
			output.Write(this.prevTierID);
			output.Write(this.createDate);
			output.Write(this.expiryDate);
		}
		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			this.isMembershipSubscription = input.ReadBool();
			this.curTierID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.prevTierID = (GSFOID)input.ReadObject(typeof(GSFOID));
			this.createDate = input.ReadString();
			this.expiryDate = input.ReadString();
		}
	}
}
