/*
 * Packs four floats as four sign flags plus three 16-bit magnitudes, treating them as a
 * unit-length vector so that the magnitude of w is never sent; reading rebuilds w from x, y and z
 * and applies its sign.
 */
using System;

public class GSFQth : GSFTransportObject {
	public float w;
	public float x;
	public float y;
	public float z;
	private bool sw;
	private bool sx;
	private bool sy;
	private bool sz;
	private char cx;
	private char cy;
	private char cz;

	public GSFQth(): base() {
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
		base.SerializeMembers(protocol, output);
		output.Write((this.w < 0f));
		output.Write((this.x < 0f));
		output.Write((this.y < 0f));
		output.Write((this.z < 0f));
		// Each magnitude is scaled by 65535 and truncated to ushort, so it must lie within 0..1.
		// For example, x = 0.6 gives about 39321, which is read back as about 0.6.
		output.Write((char)(ushort)((float)Math.Abs(this.x) * 65535f));
		output.Write((char)(ushort)((float)Math.Abs(this.y) * 65535f));
		output.Write((char)(ushort)((float)Math.Abs(this.z) * 65535f));
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
		base.DeserializeMembers(protocol, input);
		this.sw = input.ReadBool();
		this.sx = input.ReadBool();
		this.sy = input.ReadBool();
		this.sz = input.ReadBool();
		this.cx = input.ReadChar();
		this.cy = input.ReadChar();
		this.cz = input.ReadChar();
		this.x = this.setSign((this.cx / 65535f), this.sx);
		this.y = this.setSign((this.cy / 65535f), this.sy);
		this.z = this.setSign((this.cz / 65535f), this.sz);
		// Max(0, …) stops rounding error from handing Sqrt a negative argument, which would yield
		// NaN. With x = 0.6 and y = z = 0, w comes back as 0.8.
		this.w = this.setSign((float)Math.Sqrt(Math.Max(0, ((1 - (double)(this.x * this.x)) - (double)(this.y * this.y)) - (double)(this.z * this.z))), this.sw);
	}

	private float setSign(float x, bool neg) {
		return neg ? -x : x;
	}
}
