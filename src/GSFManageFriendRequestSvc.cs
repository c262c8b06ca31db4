
/// <summary>
/// Manages a friend request. The request names the friend player and carries an optional action, a
/// comment, an object ID to send and a message. The response returns a player friend record and an
/// online status ID. Each class writes its base members first, then its fields in declaration
/// order, and reads them back the same way.
/// </summary>
public class GSFManageFriendRequestSvc : GSFClientService {
	/// <summary>
	/// Six action codes numbered 0 through 5, each distinct.
	/// </summary>
	public const int SEND_REQUEST = 0;
	public const int REMOVE_REQUEST = 1;
	public const int ACCEPT_REQUEST = 2;
	public const int DECLINE_REQUEST = 3;
	public const int ACKNOWLEDGE_REQUEST_ACCEPTED = 4;
	public const int ACKNOWLWDGE_REQUEST_REJECTED = 5;

	public class GSFRequest : GSFClientService.GSFRequest {
		public GSFOID friendPlayerID;
		public int? action;
		public string comment;
		public GSFOID sendObjectID;
		public string message;

		public GSFRequest( GSFOID friendPlayerID, int? action, string comment, GSFOID sendObjectID, string message ) {
			this.friendPlayerID = friendPlayerID;
			this.action = action;
			this.comment = comment;
			this.sendObjectID = sendObjectID;
			this.message = message;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(friendPlayerID);
			output.Write(action);
			output.Write(comment);
			output.Write(sendObjectID);
			output.Write(message);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			friendPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
			// action is nullable, so it goes through ReadObject and the int? cast, which gives
			// null for a null object or the boxed value otherwise; for example, a boxed 2 comes
			// back as 2.
			action = (int?)input.ReadObject(typeof(int?));
			comment = input.ReadString();
			sendObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
			message = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {
		public GSFPlayerFriend playerFriend;
		public GSFOID onlineStatus;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(playerFriend);
			output.Write(onlineStatus);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			playerFriend = (GSFPlayerFriend)input.ReadObject(typeof(GSFPlayerFriend));
			onlineStatus = (GSFOID)input.ReadObject(typeof(GSFOID));
		}
	}
}
