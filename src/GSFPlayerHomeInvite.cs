/*
 * Carries a home invite between two players with a home flag, an integer status, and invite and
 * blocked dates. These are written after the base fields and read back in that same order.
 */
using System;

public class GSFPlayerHomeInvite : MelsaVoObject
{
	public GSFOID invitePlayerID;

	public GSFOID playerID;

	public bool isPlayerHome;

	/// <summary>
	/// A bare int; this type gives its values no meaning and passes them through unchanged.
	/// </summary>
	public int inviteStatus;

	public DateTime? inviteDate;

	public DateTime? blockedDate;

	public GSFPlayerHomeInvite() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.invitePlayerID);
		output.Write(this.playerID);
		output.Write(this.isPlayerHome);
		output.Write(this.inviteStatus);
		output.Write(this.inviteDate);
		output.Write(this.blockedDate);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.invitePlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.isPlayerHome = input.ReadBool();
		this.inviteStatus = input.ReadInt();
		this.inviteDate = input.ReadUtcDate();
		this.blockedDate = input.ReadUtcDate();
	}
}
