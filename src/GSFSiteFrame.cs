/*
 * Extends GSFAssetContainer with one int, which is written after all base members and read back
 * with ReadInt in the same position.
 */
using System.Data.Common;

public class GSFSiteFrame : GSFAssetContainer
{
	public int typeValue;

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(typeValue);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		typeValue = input.ReadInt();
	}
}
