/*
 * Login exchange. The request carries credentials, a site PIN, a locale pair ID, a queueing token,
 * client environment data, a token, a login type and a cnl string, and the response returns site,
 * session, player and server-time data. Both nested classes derive from the user-service request
 * and response types, while the outer class is a client service. Every field is written after the
 * base members in a fixed order and read back in that order with a type-specific reader, so adding
 * or moving a field means changing both methods together.
 */
using System;
using System.Collections.Generic;

public class GSFLoginSvc : GSFClientService {
	/// <summary>
	/// Named integer codes 1 through 5, one per listed name, each value distinct.
	/// </summary>
	public const int FACEBOOK = 1;
	public const int GOOGLE = 2;
	public const int LINKEDIN = 3;
	public const int TWITTER = 4;
	public const int WEBKINZ = 5;

	public class GSFRequest : GSFUserService.GSFRequest {
		public string loginID;
		public string password;
		public int sitePIN;
		public GSFOID languageLocalePairID;
		public string userQueueingToken;
		public GSFClientEnvironmentData clientEnvInfo;
		public string token;
		public int loginType;
		public string cnl;

		public GSFRequest( string loginID, string password, int sitePIN, GSFOID languageLocalePairID, string userQueueingToken, GSFClientEnvironmentData clientEnvInfo, string token, int loginType, string cnl) {
			this.loginID = loginID;
			this.password = password;
			this.sitePIN = sitePIN;
			this.languageLocalePairID = languageLocalePairID;
			this.userQueueingToken = userQueueingToken;
			this.clientEnvInfo = clientEnvInfo;
			this.token = token;
			this.loginType = loginType;
			this.cnl = cnl;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(loginID);
			output.Write(password);
			output.Write(sitePIN);
			output.Write(languageLocalePairID);
			output.Write(userQueueingToken);
			output.Write(clientEnvInfo);
			output.Write(token);
			output.Write(loginType);
			output.Write(cnl);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			loginID = input.ReadString();
			password = input.ReadString();
			// sitePIN is an int read with ReadInt in third position, matching its Write between
			// the two strings and the locale ID.
			sitePIN = input.ReadInt();
			languageLocalePairID = (GSFOID)input.ReadObject(typeof(GSFOID));
			userQueueingToken = input.ReadString();
			clientEnvInfo = (GSFClientEnvironmentData)input.ReadObject(typeof(GSFClientEnvironmentData));
			token = input.ReadString();
			loginType = input.ReadInt();
			cnl = input.ReadString();
		}
	}

	public class GSFResponse : GSFUserService.GSFResponse {
		public GSFSiteInfo siteInfo;
		public GSFSessionStatus? status;
		public GSFOID sessionID;
		public long conversationID;
		public string assetDeliveryURL;
		public GSFPlayer player;
		public Int16 maxOutfit;
		public List<GSFPlayerStats> playerStats;
		public GSFPlayerInfoTO playerInfoTO;
		public DateTime? currentServerTime;
		public DateTime? systemLockoutTime;
		public DateTime? systemShutdownTime;
		public int clientInactivityTimeout;
		public string cnl;

		public GSFResponse() {	
		}
		
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
			base.SerializeMembers (protocol, output);
			output.Write(siteInfo);
			// The nullable enum is written with its enum type passed explicitly, and
			// DeserializeMembers pairs this with ReadEnum on the same type.
			output.Write(status, typeof(GSFSessionStatus));
			output.Write(sessionID);
			output.Write(conversationID);
			output.Write(assetDeliveryURL);
			output.Write(player);
			output.Write(maxOutfit);
			output.Write(playerStats);
			output.Write(playerInfoTO);
			output.Write(currentServerTime);
			output.Write(systemLockoutTime);
			output.Write(systemShutdownTime);
			output.Write(clientInactivityTimeout);
			output.Write(cnl);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
			base.DeserializeMembers (protocol, input);
			siteInfo = (GSFSiteInfo)input.ReadObject(typeof(GSFSiteInfo));
			// ReadEnum's result is cast to int and then to GSFSessionStatus before it is assigned
			// to the nullable field.
			status = (GSFSessionStatus)(int)input.ReadEnum(typeof(GSFSessionStatus));
			sessionID = (GSFOID)input.ReadObject(typeof(GSFOID));
			conversationID = input.ReadLong();
			assetDeliveryURL = input.ReadString();
			player = (GSFPlayer)input.ReadObject(typeof(GSFPlayer));
			// maxOutfit is an Int16, so it is read with ReadShort; reading a different width would
			// shift every later field.
			maxOutfit = input.ReadShort();
			playerStats = input.ReadObjectList<GSFPlayerStats>();
			playerInfoTO = (GSFPlayerInfoTO)input.ReadObject(typeof(GSFPlayerInfoTO));
			// Three nullable timestamps are read with ReadUtcDate in the same order they were
			// written: current server time, then lockout, then shutdown.
			currentServerTime = input.ReadUtcDate();
			systemLockoutTime = input.ReadUtcDate();
			systemShutdownTime = input.ReadUtcDate();
			clientInactivityTimeout = input.ReadInt();
			cnl = input.ReadString();
		}
	}
}
