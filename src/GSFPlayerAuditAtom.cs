/// <summary>
/// Carries one audit record made of object IDs, an integer object type, a currency ID, a source
/// string, a flag and three optional numbers. SerializeMembers writes the base transport fields
/// first and then every member in declaration order. DeserializeMembers reads them back in exactly
/// that order, since the reads name no field and any mismatch would shift each later value into the
/// wrong member. The optional price, balance and delta are read as boxed objects: null stays null,
/// otherwise the box is unboxed, so a missing price comes back as null rather than 0.
/// </summary>
public class GSFPlayerAuditAtom : GSFTransportObject
{
	public GSFOID playerID;

	public GSFOID partnerPlayerID;

	public GSFOID auditActionID;

	public GSFOID objectID;

	public int dbObjectType;

	public double? price;

	public GSFOID currencyID;

	public double? balance;

	public string source;

	public bool inventoryAddition;

	public int? delta;

	public GSFPlayerAuditAtom() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.playerID);
		output.Write(this.partnerPlayerID);
		output.Write(this.auditActionID);
		output.Write(this.objectID);
		output.Write(this.dbObjectType);
		output.Write(this.price);
		output.Write(this.currencyID);
		output.Write(this.balance);
		output.Write(this.source);
		output.Write(this.inventoryAddition);
		output.Write(this.delta);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.partnerPlayerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.auditActionID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.objectID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.dbObjectType = input.ReadInt();
		object rawPrice = input.ReadObject(typeof(double?));
		this.price = (rawPrice == null ? null : new double?(((double?)rawPrice).Value));
		this.currencyID = (GSFOID)input.ReadObject(typeof(GSFOID));
		object rawBalance = input.ReadObject(typeof(double?));
		this.balance = (rawBalance == null ? null : new double?(((double?)rawBalance).Value));
		this.source = input.ReadString();
		this.inventoryAddition = input.ReadBool();
		object rawDelta = input.ReadObject(typeof(int?));
		this.delta = (rawDelta == null ? null : new int?(((int?)rawDelta).Value));
	}
}
