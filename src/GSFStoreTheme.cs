/// <summary>
/// A rule container with a parent store theme identifier and an ordinal, written after all rule
/// container members and read back in that order.
/// </summary>
public class GSFStoreTheme : GSFRuleContainer {
	public GSFOID parentStoreThemeId;
	public int ordinal;

	public GSFStoreTheme(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.parentStoreThemeId);
		output.Write(this.ordinal);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.parentStoreThemeId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.ordinal = input.ReadInt();
	}
}
