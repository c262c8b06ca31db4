/// <summary>
/// Extends the asset container with a user-store flag and a maximum capacity. Both are written
/// after all base fields and read back in that order, the flag first and then the integer.
/// </summary>
public class GSFPlayerContainerType : GSFAssetContainer
{
	public bool userStore;

	public int maxCapacity;

	public GSFPlayerContainerType() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.userStore);
		output.Write(this.maxCapacity);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.userStore = input.ReadBool();
		this.maxCapacity = input.ReadInt();
	}
}
