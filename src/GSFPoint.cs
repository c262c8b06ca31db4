/// <summary>
/// Serializes an integer x, y, z point tagged with a location identifier: the identifier goes first
/// after the base members, then the three coordinates, and the read order mirrors the write order.
/// </summary>
public class GSFPoint : GSFTransportObject {
	public GSFOID locationID;
	public int x;
	public int y;
	public int z;

	public GSFPoint(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.locationID);
		output.Write(this.x);
		output.Write(this.y);
		output.Write(this.z);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.locationID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.x = input.ReadInt();
		this.y = input.ReadInt();
		this.z = input.ReadInt();
	}
}
