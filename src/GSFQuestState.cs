using System;

/// <summary>
/// Wire record holding one quest state value.
/// </summary>
public class GSFQuestState : MelsaVoObject {
	public Nullable<GSFQuestState.GSFValue> v;

	public GSFQuestState(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		// Written with the enum type passed in, and read back with ReadEnum as a nullable enum.
		output.Write(this.v, typeof(GSFQuestState.GSFValue));
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.v = (Nullable<GSFQuestState.GSFValue>)input.ReadEnum(typeof(GSFQuestState.GSFValue));
	}

	/// <summary>
	/// Members carry their default ordinals from zero, so reordering or inserting members changes
	/// what is written for each state.
	/// </summary>
	public enum GSFValue {
		AVAILABLE,
		ACCEPTED,
		COMPLETED,
		CLOSED,
		CLOSED_FAIL,
		FAILED,
		STARTED,
		REJECTED,
		CLOSED_ABANDONED
	}
}
