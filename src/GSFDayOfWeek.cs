/// <summary>
/// One day of the week of a login answer: its number, name and whether it is active.
/// </summary>
public class GSFDayOfWeek : GSFTransportObject
{
	public int day;
	public string dayName;
	public bool isActive;

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(day);
		output.Write(dayName);
		output.Write(isActive);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		day = input.ReadInt();
		dayName = input.ReadString();
		isActive = input.ReadBool();
	}
}
