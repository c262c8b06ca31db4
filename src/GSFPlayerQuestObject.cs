/*
 * Carries one quest-linked object on top of the inherited inventory object, with identifiers, two
 * positions, optional create and collected dates, placed text and a quantity. SerializeMembers
 * writes the inherited members first and then these fields in declaration order, and
 * DeserializeMembers reads them back in exactly that order, so a field added or moved in one
 * method must be matched in the other.
 */
using System;

public class GSFPlayerQuestObject : GSFPlayerInventoryObject {
	public GSFOID objectId;
	public GSFObjectPosition objectPosition;
	public Nullable<DateTime> createDate;
	public Nullable<DateTime> collectedDate;
	public GSFOID playerId;
	public GSFOID zoneId;
	public GSFOID questId;
	public GSFOID playerQuestId;
	public GSFOID placedNpcId;
	public GSFOID placedZoneId;
	public String placedText;
	public GSFObjectPosition placedObjectPosition;
	public int quantity;
	public GSFOID sourceId;

	public GSFPlayerQuestObject(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.objectId);
		output.Write(this.objectPosition);
		output.Write(this.createDate);
		output.Write(this.collectedDate);
		output.Write(this.playerId);
		output.Write(this.zoneId);
		output.Write(this.questId);
		output.Write(this.playerQuestId);
		output.Write(this.placedNpcId);
		output.Write(this.placedZoneId);
		output.Write(this.placedText);
		output.Write(this.placedObjectPosition);
		output.Write(this.quantity);
		output.Write(this.sourceId);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		// Each GSFOID comes back through the generic ReadObject and a cast. A value of another
		// type in the stream fails at the cast, while a null passes through.
		this.objectId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.objectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
		this.createDate = input.ReadUtcDate();
		this.collectedDate = input.ReadUtcDate();
		this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.zoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.questId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerQuestId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.placedNpcId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.placedZoneId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.placedText = input.ReadString();
		this.placedObjectPosition = (GSFObjectPosition)input.ReadObject(typeof(GSFObjectPosition));
		// quantity is a plain int read with ReadInt in the slot between the placed position and
		// sourceId.
		this.quantity = input.ReadInt();
		this.sourceId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
