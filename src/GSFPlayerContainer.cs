/// <summary>
/// Carries one player container together with its full container type object, owner, village, plot,
/// zone and theme IDs, a display name, optional capacity and balance, a user-store flag and a
/// maximum capacity. The type is written and read as a nested object before the other members, and
/// every member follows in declaration order on both sides. Capacity and balance are read as boxed
/// objects and unboxed only when not null, so an absent capacity stays null rather than 0. The type
/// object carries its own userStore and maxCapacity, and the container writes its own pair
/// separately; nothing here copies one pair into the other.
/// </summary>
public class GSFPlayerContainer : MelsaVoObject
{
	public GSFPlayerContainerType playerContainerType;

	public GSFOID playerID;

	public GSFOID villageID;

	public string displayName;

	public GSFOID parentContainerID;

	public int? capacity;

	public GSFOID villagePlotID;

	public GSFOID zoneID;

	public GSFOID homeThemeID;

	public int? balance;

	public bool userStore;

	public int maxCapacity;

	public GSFPlayerContainer() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.playerContainerType);
		output.Write(this.playerID);
		output.Write(this.villageID);
		output.Write(this.displayName);
		output.Write(this.parentContainerID);
		output.Write(this.capacity);
		output.Write(this.villagePlotID);
		output.Write(this.zoneID);
		output.Write(this.homeThemeID);
		output.Write(this.balance);
		output.Write(this.userStore);
		output.Write(this.maxCapacity);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.playerContainerType = (GSFPlayerContainerType)input.ReadObject(typeof(GSFPlayerContainerType));
		this.playerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.villageID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.displayName = input.ReadString();
		this.parentContainerID = (GSFOID)input.ReadObject(typeof(GSFOID));
		object rawCapacity = input.ReadObject(typeof(int?));
		this.capacity = (rawCapacity == null ? null : new int?(((int?)rawCapacity).Value));
		this.villagePlotID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.zoneID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.homeThemeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		object rawBalance = input.ReadObject(typeof(int?));
		this.balance = (rawBalance == null ? null : new int?(((int?)rawBalance).Value));
		this.userStore = input.ReadBool();
		this.maxCapacity = input.ReadInt();
	}
}
