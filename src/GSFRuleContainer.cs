/// <summary>
/// Adds a rule property object and four flags to the asset container. GSFQuest, GSFQuestItem and
/// GSFStoreTheme call its SerializeMembers and DeserializeMembers before handling their own fields,
/// so these five values sit on the wire ahead of every field those classes add.
/// </summary>
public class GSFRuleContainer : GSFAssetContainer {
	public GSFRuleProperty ruleProperty;
	public bool locked;
	public bool isMultiplayer;
	public bool isPlayerHosted;
	public bool isPlayedOffline;

	public GSFRuleContainer(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.ruleProperty);
		output.Write(this.locked);
		output.Write(this.isMultiplayer);
		output.Write(this.isPlayerHosted);
		output.Write(this.isPlayedOffline);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.ruleProperty = (GSFRuleProperty)input.ReadObject(typeof(GSFRuleProperty));
		this.locked = input.ReadBool();
		this.isMultiplayer = input.ReadBool();
		this.isPlayerHosted = input.ReadBool();
		this.isPlayedOffline = input.ReadBool();
	}
}
