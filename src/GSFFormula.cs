/*
 * Carries a formula record over the GSF protocol: a numeric formulaId, an optional creation
 * timestamp, and the javaName and formulaType strings. Base members come first, then the four
 * fields in the same order both ways.
 */
using System;

public class GSFFormula : MelsaVoObject
{
	public long formulaId;
	public DateTime? createTS;
	public string javaName;
	public string formulaType;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(formulaId);
		output.Write(createTS);
		output.Write(javaName);
		output.Write(formulaType);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		// formulaId is a long, so ReadLong pairs with the Write overload that was chosen for it.
		formulaId = input.ReadLong();
		createTS = input.ReadUtcDate();
		javaName = input.ReadString();
		formulaType = input.ReadString();
	}

}
