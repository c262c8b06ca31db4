/// <summary>
/// Carries six integers for the GSF protocol: cx, cy and cz, then box, boy and boz. They are
/// written after the base class members and read back in the same order.
/// </summary>
public class GSFDimensions : GSFTransportObject
{
	public int cx;
	public int cy;
	public int cz;
	public int box;
	public int boy;
	public int boz;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(cx);
		output.Write(cy);
		output.Write(cz);
		output.Write(box);
		output.Write(boy);
		output.Write(boz);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		// Each ReadInt takes the next value in the order SerializeMembers wrote it, so these six
		// lines must stay in step with the writes.
		cx = input.ReadInt();
		cy = input.ReadInt();
		cz = input.ReadInt();
		box = input.ReadInt();
		boy = input.ReadInt();
		boz = input.ReadInt();
	}

}
