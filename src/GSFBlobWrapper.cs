/// <summary>
/// Wraps a byte array with its MIME type identifier for the GSF protocol. Base members go first,
/// then the bytes, then the identifier, read back in that same order.
/// </summary>
public class GSFBlobWrapper : MelsaVoObject
{
	public byte[] byteArray;
	public GSFOID mimeTypeId;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(byteArray);
		output.Write(mimeTypeId);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		byteArray = input.ReadByteArray();
		mimeTypeId = (GSFOID)input.ReadObject(typeof(GSFOID));
	}

}
