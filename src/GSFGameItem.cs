/// <summary>
/// Pairs a GSFRuleContainer with one nested GSFItem for the GSF protocol. Base members are handled
/// first, then the item, which ReadObject decodes as a GSFItem.
/// </summary>
public class GSFGameItem : GSFRuleContainer
{
	public GSFItem item;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(item);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		item = (GSFItem)input.ReadObject(typeof(GSFItem));
	}

}
