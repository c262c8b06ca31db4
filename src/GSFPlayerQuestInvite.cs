/*
 * Carries an invite to a player's quest: the quest ID, invite and blocked dates, a host flag, an
 * integer status, and host and invitee IDs. Both protocol methods move these after the base fields
 * in declaration order.
 */
using System;

public class GSFPlayerQuestInvite : MelsaVoObject
{
	public GSFOID playerQuestId;

	public DateTime? inviteDate;

	public DateTime? blockedDate;

	public bool isHost;

	/// <summary>
	/// A bare int; its values are passed through unchanged, with no meaning given here.
	/// </summary>
	public int inviteStatusId;

	public GSFOID hostPlayerId;

	public GSFOID inviteePlayerId;

	public GSFPlayerQuestInvite() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.playerQuestId);
		output.Write(this.inviteDate);
		output.Write(this.blockedDate);
		output.Write(this.isHost);
		output.Write(this.inviteStatusId);
		output.Write(this.hostPlayerId);
		output.Write(this.inviteePlayerId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.playerQuestId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.inviteDate = input.ReadUtcDate();
		this.blockedDate = input.ReadUtcDate();
		this.isHost = input.ReadBool();
		this.inviteStatusId = input.ReadInt();
		this.hostPlayerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.inviteePlayerId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
