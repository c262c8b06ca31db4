/*
 * Extends MelsaVoObject with a single name string, which is written and read after the base
 * members so both sides keep the same order.
 */
#pragma warning disable 108, 114

public class GSFRaceMode : MelsaVoObject
{
	public string name;

	public GSFRaceMode() {}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);

		output.Write(name);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);

		name = input.ReadString();
	}
}
