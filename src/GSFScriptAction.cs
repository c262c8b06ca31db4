/// <summary>
/// Serializes one script step: a target point, an emote identifier, a duration in milliseconds and
/// a completion time, in that order after the base members.
/// </summary>
public class GSFScriptAction : GSFTransportObject {
	public const int DURATION_UNSPECIFIED = -1;
	public GSFPoint point;
	public GSFOID emoteId;
	public int durationInMs;
	public long completionTime;

	public GSFScriptAction(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.point);
		output.Write(this.emoteId);
		output.Write(this.durationInMs);
		output.Write(this.completionTime);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.point = (GSFPoint)input.ReadObject(typeof(GSFPoint));
		this.emoteId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.durationInMs = input.ReadInt();
		// completionTime is a long and must be read with ReadLong, not ReadInt, or the bytes that
		// follow would be misaligned.
		this.completionTime = input.ReadLong();
	}
}
