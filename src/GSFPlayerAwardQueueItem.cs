/*
 * Carries one queued award: a quantity, creation and expiry dates, the IDs of sender, receiver,
 * sending object and award object, external user IDs, a price with currency and SKU, a transaction
 * ID and three rule strings. SerializeMembers writes the base fields and then all twenty members
 * in declaration order, and DeserializeMembers reads that same sequence back. A member added or
 * moved in one method has to be added or moved at the same point in the other.
 */
using System;

public class GSFPlayerAwardQueueItem : MelsaVoObject
{
	public int quantity;

	/// <summary>
	/// Nullable, so an award can carry no creation date; the expiry date further down is nullable
	/// in the same way.
	/// </summary>
	public DateTime? createDate;

	public GSFOID recieverAvatarID;

	public GSFOID senderPlayerID;

	public GSFOID sendingObjectID;

	public GSFOID sendingObjectTypeID;

	public string source;

	public bool isProcessed;

	public GSFOID awardObjectID;

	public GSFOID recieverPlayerID;

	public string gasUserID;

	public string sendingGasUserID;

	public DateTime? expiryDate;

	/// <summary>
	/// A plain int, so a price is never absent in the stream and an unset one goes out as 0; the
	/// currency travels separately as a string.
	/// </summary>
	public int price;

	public string currency;

	public string sku;

	public string externalTransactionID;

	public string ruleAttributes;

	public string ruleProperties;

	public string ruleContext;

	public GSFPlayerAwardQueueItem() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.quantity);
		output.Write(this.createDate);
		output.Write(this.recieverAvatarID);
		output.Write(this.senderPlayerID);
		output.Write(this.sendingObjectID);
		output.Write(this.sendingObjectTypeID);
		output.Write(this.source);
		output.Write(this.isProcessed);
		output.Write(this.awardObjectID);
		output.Write(this.recieverPlayerID);
		output.Write(this.gasUserID);
		output.Write(this.sendingGasUserID);
		output.Write(this.expiryDate);
		output.Write(this.price);
		output.Write(this.currency);
		output.Write(this.sku);
		output.Write(this.externalTransactionID);
		output.Write(this.ruleAttributes);
		output.Write(this.ruleProperties);
		output.Write(this.ruleContext);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.quantity = input.ReadInt();
		this.createDate = input.ReadUtcDate();
		this.recieverAvatarID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.senderPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.sendingObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.sendingObjectTypeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.source = input.ReadString();
		this.isProcessed = input.ReadBool();
		this.awardObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.recieverPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.gasUserID = input.ReadString();
		this.sendingGasUserID = input.ReadString();
		this.expiryDate = input.ReadUtcDate();
		this.price = input.ReadInt();
		this.currency = input.ReadString();
		this.sku = input.ReadString();
		this.externalTransactionID = input.ReadString();
		this.ruleAttributes = input.ReadString();
		this.ruleProperties = input.ReadString();
		this.ruleContext = input.ReadString();
	}
}
