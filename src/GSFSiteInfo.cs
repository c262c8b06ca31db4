/*
 * A transport object holding a site ID, first and last nickname strings and a site user ID. The
 * fields are written after the base members and read back in the same order.
 */
using System.Data.Common;

public class GSFSiteInfo : GSFTransportObject
{
	public GSFOID siteId;
	public string nicknameFirst;
	public string nicknameLast;
	public GSFOID siteUserId;

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(siteId);
		output.Write(nicknameFirst);
		output.Write(nicknameLast);
		output.Write(siteUserId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		siteId = (GSFOID)input.ReadObject(typeof(GSFOID));
		nicknameFirst = input.ReadString();
		nicknameLast = input.ReadString();
		siteUserId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
