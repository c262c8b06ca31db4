/*
 * An asset container that also carries a tag and an optional creation time. These two fields go on
 * the wire after all of the container's fields and are read back in that same order.
 */
using System;

public class GSFAssetPackage : GSFAssetContainer {
    public String pTag;
    public DateTime? createDate;
	
    public GSFAssetPackage()
    {
		
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(pTag);
        output.Write(createDate);
    }
	
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        pTag = input.ReadString();
        createDate = input.ReadUtcDate();
    }
	
}
