/*
 * Serializes an invite record with three optional dates, a sender flag, sender and receiver player
 * identifiers and a village identifier. The three dates are each read through ReadUtcDate in the
 * order created, accepted, rejected. Swapping two of them in only one method would silently
 * exchange their values.
 */
using System;

public class GSFVillageInvite : MelsaVoObject {
	public Nullable<DateTime> createDate;
	public Nullable<DateTime> acceptedDate;
	public Nullable<DateTime> rejectedDate;
	public bool isSender;
	public GSFOID senderPlayerID;
	public GSFOID receiverPlayerID;
	public GSFOID villageID;

	public GSFVillageInvite(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.createDate);
		output.Write(this.acceptedDate);
		output.Write(this.rejectedDate);
		output.Write(this.isSender);
		output.Write(this.senderPlayerID);
		output.Write(this.receiverPlayerID);
		output.Write(this.villageID);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.createDate = input.ReadUtcDate();
		this.acceptedDate = input.ReadUtcDate();
		this.rejectedDate = input.ReadUtcDate();
		this.isSender = input.ReadBool();
		this.senderPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.receiverPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
	}
}
