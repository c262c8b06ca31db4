/// <summary>
/// Game state carried as a nullable enum value.
/// </summary>
public class GSFGameStateType : MelsaVoObject
{
	/// <summary>
	/// The enum numbers go on the wire, so existing values must not be reordered.
	/// </summary>
	public enum GSFValue
	{
		STARTED = 0,
		SENT = 1,
		RECIEVED = 2,
		REJECTED = 3,
		COMPLETE = 4
	}
	public GSFValue? v;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		// Boxed and written with the enum type given explicitly, because v is nullable.
		output.Write(v, typeof(GSFValue));
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		// ReadEnum returns an object, which is cast to the enum. The result is stored as a
		// nullable value.
		v = (GSFValue?) input.ReadEnum(typeof(GSFValue));
	}

}
