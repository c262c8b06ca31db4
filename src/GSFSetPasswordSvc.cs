/*
 * Sends a password key string and then a new password string, and expects only base response
 * members back.
 */
using System.Data.Common;

/// <summary>
/// GSFClient Service for setting the browser password.
/// 
/// @reference GSFGlobalProtocol.setPasswordResp.cs
/// </summary>
public class GSFSetPasswordSvc : GSFClientService
{
	public class GSFRequest : GSFClientService.GSFRequest
	{
		public string passwordKey;
		public string newPassword;

		public GSFRequest(string passwordKey, string newPassword)
		{
			this.passwordKey = passwordKey;
			this.newPassword = newPassword;
		}

		/// <summary>
		/// Both fields are strings, so a change to this write order that is not mirrored in
		/// DeserializeMembers would swap key and password without error.
		/// </summary>
		public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
		{
			base.SerializeMembers(protocol, output);
			output.Write(passwordKey);
			output.Write(newPassword);
		}

		public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
		{
			base.DeserializeMembers(protocol, input);
			passwordKey = input.ReadString();
			newPassword = input.ReadString();
		}
	}

	public class GSFResponse : GSFClientService.GSFResponse
	{
		public GSFResponse()
		{
		}
	}
}
