/*
 * Defines the register-player messages: a request with twelve values and a response with one
 * player object ID. The System import is there for DateTime, used by the nullable birth date. Both
 * messages write their base members first and then their own fields. DeserializeMembers reads them
 * in that exact order, choosing a reader per type: strings, a UTC date, an object ID, a bool and
 * an int.
 */
using System;

#pragma warning disable 108, 114

public class GSFRegisterPlayerSvc : GSFClientService
{
	/// <summary>
	/// These are integer constants 0 through 5. loginType is a plain int, so nothing in this code
	/// ties it to them or rejects other values.
	/// </summary>
	public const int DEFAULT = 0;
	public const int FACEBOOK = 1;
	public const int GOOGLE = 2;
	public const int LINKEDIN = 3;
	public const int TWITTER = 4;
	public const int WEBKINZ = 5;

	public GSFRegisterPlayerSvc() {}

#region Service classes

public class GSFRequest : GSFClientService.GSFRequest
{
	public string token;
	public string password;
	public string parentEmailAddress;
	/// <summary>
	/// This is nullable, so a request can be built with no birth date. It is written with the
	/// DateTime? overload and read back with ReadUtcDate, and the two must agree on how a missing
	/// value is encoded.
	/// </summary>
	public DateTime? birthDate;
	public string gender;
	public GSFOID locationID;
	public string username;
	public string worldname;
	public bool chatAllowed;
	public string cnl;
	public string referredByWorldname;
	public int loginType;

	public GSFRequest
		(string token, string password, string parentEmailAddress, DateTime? birthDate,
		string gender, GSFOID locationID, string username, string worldname, bool chatAllowed,
		string cnl, string referredByWorldname, int loginType)
	{
		this.token = token;
		this.password = password;
		this.parentEmailAddress = parentEmailAddress;
		this.birthDate = birthDate;
		this.gender = gender;
		this.locationID = locationID;
		this.username = username;
		this.worldname = worldname;
		this.chatAllowed = chatAllowed;
		this.cnl = cnl;
		this.referredByWorldname = referredByWorldname;
		this.loginType = loginType;
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(token);
		output.Write(password);
		output.Write(parentEmailAddress);
		output.Write(birthDate);
		output.Write(gender);
		output.Write(locationID);
		output.Write(username);
		output.Write(worldname);
		output.Write(chatAllowed);
		output.Write(cnl);
		output.Write(referredByWorldname);
		output.Write(loginType);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		token = input.ReadString();
		password = input.ReadString();
		parentEmailAddress = input.ReadString();
		birthDate = input.ReadUtcDate();
		gender = input.ReadString();
		locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
		username = input.ReadString();
		worldname = input.ReadString();
		chatAllowed = input.ReadBool();
		cnl = input.ReadString();
		referredByWorldname = input.ReadString();
		loginType = input.ReadInt();
	}
}

public class GSFResponse : GSFClientService.GSFResponse
{
	public GSFOID playerId;

	public GSFResponse() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(playerId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
#endregion
}
