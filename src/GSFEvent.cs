/*
 * Carries an event record over the GSF protocol: an optional creation date, verb and action
 * identifiers, and a ptag string. The base class members are handled first, then these four fields
 * in one order on write and on read.
 */
using System;

public class GSFEvent : MelsaVoObject
{
	public DateTime? createDate;
	public GSFOID verbID;
	public GSFOID actionID;
	public string ptag;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(createDate);
		output.Write(verbID);
		output.Write(actionID);
		output.Write(ptag);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		createDate = input.ReadUtcDate();
		verbID = (GSFOID)input.ReadObject(typeof(GSFOID));
		actionID = (GSFOID)input.ReadObject(typeof(GSFOID));
		ptag = input.ReadString();
	}

}
