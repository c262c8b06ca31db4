/// <summary>
/// Serializes four integers, x, y, z and t, after the base members, with both methods handling them
/// in that order; unlike GSFPoint, no identifier is attached.
/// </summary>
public class GSFPosition : GSFTransportObject {
	public int x;
	public int y;
	public int z;
	public int t;

	public GSFPosition(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.x);
		output.Write(this.y);
		output.Write(this.z);
		output.Write(this.t);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.x = input.ReadInt();
		this.y = input.ReadInt();
		this.z = input.ReadInt();
		this.t = input.ReadInt();
	}
}
