/*
 * Sends a player ID together with a site name, a player ID on that site and a token, and gets back
 * one bool success flag. The three strings are written and read in declaration order after the
 * player ID.
 */
using System.Data.Common;

public class GSFSetPlayerExternalSiteMapSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public GSFOID playerId;
		public string siteName;
		/// <summary>
		/// This field is a plain string, unlike playerId, which is a GSFOID. The two are therefore
		/// read with ReadString and ReadObject respectively.
		/// </summary>
		public string sitePlayerId;
		public string token;

		public GSFRequest(GSFOID playerId, string siteName, string sitePlayerId, string token)
		{
			this.playerId = playerId;
			this.siteName = siteName;
			this.sitePlayerId = sitePlayerId;
			this.token = token;
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(playerId);
			output.Write(siteName);
			output.Write(sitePlayerId);
			output.Write(token);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
			siteName = input.ReadString();
			sitePlayerId = input.ReadString();
			token = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public bool success;

		public GSFResponse()
		{
		}

		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(success);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			success = input.ReadBool();
		}
	}
}
