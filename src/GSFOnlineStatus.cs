/// <summary>
/// Online status of a player, carried as one GSFValue.
/// </summary>
public class GSFOnlineStatus : MelsaVoObject
{
	public GSFOnlineStatus.GSFValue? v;

	public GSFOnlineStatus() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.v, typeof(GSFOnlineStatus.GSFValue));
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		// The cast unboxes to the nullable GSFValue, so a null written for v reads back as null.
		this.v = (GSFOnlineStatus.GSFValue?)input.ReadEnum(typeof(GSFOnlineStatus.GSFValue));
	}

	public enum GSFValue
	{
		OFFLINE,
		APPEAR_OFFLINE,
		ONLINE,
		BUSY
	}
}
