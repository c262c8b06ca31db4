/*
 * Serializes an asset container with a position, dimensions and an optional short ordinal, in that
 * order after the base members.
 */
using System;

public class GSFRoom : GSFAssetContainer {
	public GSFPosition position;
	public GSFDimensions dimensions;
	public Nullable<short> ordinal;

	public GSFRoom(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write(this.position);
		output.Write(this.dimensions);
		output.Write(this.ordinal);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.position = (GSFPosition)input.ReadObject(typeof(GSFPosition));
		this.dimensions = (GSFDimensions)input.ReadObject(typeof(GSFDimensions));
		// ordinal is read as a nullable short, so a room may carry no ordinal at all.
		this.ordinal = (Nullable<short>)input.ReadObject(typeof(Nullable<short>));
	}
}
