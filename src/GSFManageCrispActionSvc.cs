
/// <summary>
/// Sends an action described by a code, a ban length, a message, a user ID, an email flag and
/// display text for the duration, and the response adds no fields. The request writes its six
/// fields after the base members and reads them back in the same order.
/// </summary>
public class GSFManageCrispActionSvc : GSFClientService {	
	public class GSFRequest : GSFClientService.GSFRequest {
		public string crispCode;
		public int banLength;
		public string message;
		public string userID;
		public bool sendEmail;
		public string durationDisplay;

		public GSFRequest( string crispCode, int banLength, string message, string userID, bool sendEmail, string durationDisplay ) {
			this.crispCode = crispCode;
			this.banLength = banLength;
			this.message = message;
			this.userID = userID;
			this.sendEmail = sendEmail;
			this.durationDisplay = durationDisplay;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(crispCode);
			output.Write(banLength);
			output.Write(message);
			output.Write(userID);
			output.Write(sendEmail);
			output.Write(durationDisplay);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			// Four strings, an int and a bool are read in the order written. Reading banLength as
			// anything but an int would misalign message and every field after it.
			crispCode = input.ReadString();
			banLength = input.ReadInt();
			message = input.ReadString();
			userID = input.ReadString();
			sendEmail = input.ReadBool();
			durationDisplay = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse {

		public GSFResponse() {	
		}
	}
}
