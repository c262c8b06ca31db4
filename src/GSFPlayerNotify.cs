/*
 * Carries a request to notify one player from another: sender and receiver IDs, a notification ID,
 * two object IDs, an end date, a source string, a sending object ID and a quantity. Both protocol
 * methods move the base transport fields first and then these nine members in declaration order.
 * Any new member must go at the same point in both methods.
 */
using System;

public class GSFPlayerNotify : GSFTransportObject
{
	public GSFOID fromPlayerID;

	public GSFOID toPlayerID;

	public GSFOID notificationID;

	public GSFOID objectID;

	public GSFOID objectID2;

	public DateTime? endDate;

	public string source;

	public GSFOID sendingObjectID;

	public int quantity;

	public GSFPlayerNotify() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.fromPlayerID);
		output.Write(this.toPlayerID);
		output.Write(this.notificationID);
		output.Write(this.objectID);
		output.Write(this.objectID2);
		output.Write(this.endDate);
		output.Write(this.source);
		output.Write(this.sendingObjectID);
		output.Write(this.quantity);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.fromPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.toPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.notificationID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.objectID2 = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.endDate = input.ReadUtcDate();
		this.source = input.ReadString();
		this.sendingObjectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		// Quantity is read last as a plain int, so an unset quantity arrives as 0.
		this.quantity = input.ReadInt();
	}
}
