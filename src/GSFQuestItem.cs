/// <summary>
/// Adds one GSFItem to the rule container's members; the item is written after all inherited
/// members and read back with ReadObject in the same position.
/// </summary>
public class GSFQuestItem : GSFRuleContainer {
	public GSFItem item;

	public GSFQuestItem(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.item);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.item = (GSFItem)input.ReadObject(typeof(GSFItem));
	}
}
