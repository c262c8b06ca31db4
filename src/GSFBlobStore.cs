/// <summary>
/// Carries a file system path, a file name and raw bytes over the GSF protocol. The write and read
/// methods handle the base class members first, then these three fields in one fixed order that
/// both sides must keep in step.
/// </summary>
public class GSFBlobStore : MelsaVoObject
{
	public string fileSystemPath;
	public string fileName;
	public byte[] binaryData;

	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(fileSystemPath);
		output.Write(fileName);
		output.Write(binaryData);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		fileSystemPath = input.ReadString();
		fileName = input.ReadString();
		binaryData = input.ReadByteArray();
	}

}
