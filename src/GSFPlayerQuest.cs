/*
 * Carries one player's quest: five lifecycle dates, player, avatar, state and parent IDs, the
 * state's name, the quest definition, integer values for level, relationship, money and XP, an
 * unlocked flag and a rule property. Both protocol methods move the base fields and then all
 * eighteen members in declaration order.
 */
using System;

public class GSFPlayerQuest : MelsaVoObject
{
	/// <summary>
	/// All five dates are nullable, so each stage can be left unset independently of the others.
	/// </summary>
	public DateTime? createDate;

	public DateTime? acceptedDate;

	public DateTime? startedDate;

	public DateTime? expiryDate;

	public DateTime? completedDate;

	public GSFOID playerId;

	public GSFOID questStateId;

	/// <summary>
	/// Stored beside questStateId; nothing here derives one from the other, so the caller must set
	/// both.
	/// </summary>
	public string questStateName;

	public GSFOID playerAvatarId;

	public GSFOID parentPlayerQuestID;

	public GSFQuest quest;

	public int playerLevel;

	public int npcRelationshipLevel;

	public int npcRelationshipPoints;

	public int playerMoney;

	public int playerXP;

	public bool unlocked;

	public GSFRuleProperty ruleProperty;

	public GSFPlayerQuest() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.createDate);
		output.Write(this.acceptedDate);
		output.Write(this.startedDate);
		output.Write(this.expiryDate);
		output.Write(this.completedDate);
		output.Write(this.playerId);
		output.Write(this.questStateId);
		output.Write(this.questStateName);
		output.Write(this.playerAvatarId);
		output.Write(this.parentPlayerQuestID);
		output.Write(this.quest);
		output.Write(this.playerLevel);
		output.Write(this.npcRelationshipLevel);
		output.Write(this.npcRelationshipPoints);
		output.Write(this.playerMoney);
		output.Write(this.playerXP);
		output.Write(this.unlocked);
		output.Write(this.ruleProperty);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.createDate = input.ReadUtcDate();
		this.acceptedDate = input.ReadUtcDate();
		this.startedDate = input.ReadUtcDate();
		this.expiryDate = input.ReadUtcDate();
		this.completedDate = input.ReadUtcDate();
		this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.questStateId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.questStateName = input.ReadString();
		this.playerAvatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.parentPlayerQuestID = (GSFOID)input.ReadObject(typeof(GSFOID));
		// The quest definition and, at the end, the rule property are read as nested objects, each
		// consuming its own members from the stream at that point.
		this.quest = (GSFQuest)input.ReadObject(typeof(GSFQuest));
		this.playerLevel = input.ReadInt();
		this.npcRelationshipLevel = input.ReadInt();
		this.npcRelationshipPoints = input.ReadInt();
		this.playerMoney = input.ReadInt();
		this.playerXP = input.ReadInt();
		this.unlocked = input.ReadBool();
		this.ruleProperty = (GSFRuleProperty)input.ReadObject(typeof(GSFRuleProperty));
	}
}
