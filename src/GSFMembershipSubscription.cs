/*
 * Adds a sku string and an int duration to an asset container; both are written after the
 * container's fields and read back in the same order.
 */
using UnityEngine;

public class GSFMembershipSubscription : GSFAssetContainer
{
	public string sku;
	public int duration;
	
	public GSFMembershipSubscription()
		: base()
	{
	}
	
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(sku);
		output.Write(duration);
	}
	
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		sku = input.ReadString();
		duration = input.ReadInt();
	}
	
}
