/*
 * Carries one event between two players: accepted and rejected dates, a host flag, the event,
 * sender, receiver and target IDs, the sender's level, a count, a rule context string and further
 * IDs and attributes. Both protocol methods handle the base fields first and then all fifteen
 * members in declaration order. Because the reads name no field, the writer and reader must be
 * edited together.
 */
using System;

public class GSFPlayerEvent : MelsaVoObject
{
	/// <summary>
	/// Both dates are nullable, so an event can carry neither, one or both of them.
	/// </summary>
	public DateTime? acceptedDate;

	public DateTime? rejectedDate;

	public bool hostPlayer;

	public GSFOID eventID;

	public GSFOID senderPlayerID;

	public GSFOID recieverPlayerID;

	public GSFOID eventObjectID;

	/// <summary>
	/// Level and count are plain ints; when never set they stay 0, and 0 is what gets written.
	/// </summary>
	public int senderLevel;

	public int count;

	public GSFOID targetObjectID;

	public string ruleContext;

	public GSFOID instanceID;

	public GSFOID verbID;

	public GSFOID actionID;

	public string dynamicAttributes;

	public GSFPlayerEvent() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.acceptedDate);
		output.Write(this.rejectedDate);
		output.Write(this.hostPlayer);
		output.Write(this.eventID);
		output.Write(this.senderPlayerID);
		output.Write(this.recieverPlayerID);
		output.Write(this.eventObjectID);
		output.Write(this.senderLevel);
		output.Write(this.count);
		output.Write(this.targetObjectID);
		output.Write(this.ruleContext);
		output.Write(this.instanceID);
		output.Write(this.verbID);
		output.Write(this.actionID);
		output.Write(this.dynamicAttributes);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.acceptedDate = input.ReadUtcDate();
		this.rejectedDate = input.ReadUtcDate();
		this.hostPlayer = input.ReadBool();
		this.eventID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.senderPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.recieverPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.eventObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.senderLevel = input.ReadInt();
		this.count = input.ReadInt();
		this.targetObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.ruleContext = input.ReadString();
		this.instanceID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.verbID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.actionID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.dynamicAttributes = input.ReadString();
	}
}
