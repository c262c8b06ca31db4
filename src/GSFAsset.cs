/*
 * Describes one downloadable asset, filled either from a protocol stream or from a tag tree. Its
 * download address is built from a global base URL plus its CDN id.
 */
using System;

public class GSFAsset : MelsaVoObject
{
    public String assetTypeName;
    public String cdnId;
    public String resName;
    public String groupName;
    public long fileSize;
	
    public GSFAsset()
    {
		
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(assetTypeName);
        output.Write(cdnId);
        output.Write(resName);
        output.Write(groupName);
        output.Write(fileSize);
    }
	
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        assetTypeName = input.ReadString();
        cdnId = input.ReadString();
        resName = input.ReadString();
        groupName = input.ReadString();
        fileSize = input.ReadLong();
    }
	
    /// <summary>
    /// This is plain string concatenation, so a null cdnId adds nothing and the result is just the
    /// base URL.
    /// </summary>
    public string fullUrl
    {
        get
        {
            return GameSettings.assetDeliveryURL + cdnId;
        }
    }

    /// <summary>
    /// Each child is matched by tag, and a repeated tag leaves the last value seen. Unknown tags
    /// are skipped, and fileSize keeps whatever value it already had.
    /// </summary>
    public virtual void SerializeFrom(TreeNode root)
    {
        foreach (TreeNode node in root.children)
        {
            if (node.TagIs("AssetTypeName"))
                assetTypeName = node.AsString();
            else if (node.TagIs("CdnId"))
                cdnId = node.AsString();
            else if (node.TagIs("Resname"))
                resName = node.AsString();
            else if (node.TagIs("GroupName"))
                groupName = node.AsString();
        }
    }

}
