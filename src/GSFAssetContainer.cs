/*
 * Groups assets into named lists and also holds a list of asset packages. The protocol path
 * carries both fields, while the tag-tree path fills only the map and leaves assetPackages
 * unchanged. Each asset in the map is built through GSFAsset.SerializeFrom.
 */
using System;
using System.Collections.Generic;

public class GSFAssetContainer : MelsaVoObject
{
    public Dictionary<String, List<GSFAsset>> assetMap;
    public List<GSFAssetPackage> assetPackages;
	
    public GSFAssetContainer()
    {
		
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
    {
        base.SerializeMembers(protocol, output);
        output.Write(assetMap);
        output.Write(assetPackages);
    }
	
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
    {
        base.DeserializeMembers(protocol, input);
        // The reads must follow the same order as SerializeMembers: the map first, then the
        // packages.
        assetMap = input.ReadObjectDictionary<List<GSFAsset>>();
        assetPackages = input.ReadObjectList<GSFAssetPackage>();
    }

    public virtual void SerializeFrom(TreeNode root)
    {
        foreach (TreeNode node in root.children)
        {
            if (node.TagIs("AssetMaps"))
            {
                // Each AssetMaps node replaces the whole map, so only the last such node's entries
                // survive.
                assetMap = new Dictionary<String, List<GSFAsset>>();
                // An AssetMaps node with no children leaves an empty map rather than a null one.
                if (node.children != null)
                {
                    foreach (TreeNode assetMapNode in node.children)
                    {
                        if (assetMapNode.TagIs("AssetMap"))
                        {
                            String key = null;
                            List<GSFAsset> assetList = null;
                            // If the entry has no Assets child, its key maps to null. If Key
                            // appears more than once, the last one wins.
                            foreach (TreeNode n in assetMapNode.children)
                            {
                                if (n.TagIs("Key"))
                                    key = n.AsString();
                                else if (n.TagIs("Assets"))
                                {
                                    assetList = new List<GSFAsset>();
                                    foreach (TreeNode assetNode in n.children)
                                    {
                                        if (assetNode.TagIs("Asset"))
                                        {
                                            GSFAsset asset = new GSFAsset();
                                            asset.SerializeFrom(assetNode);
                                            assetList.Add(asset);
                                        }
                                    }
                                }
                            }
                            // Dictionary.Add throws when the key is already present. It also
                            // throws on a null key, which happens when the entry had no Key child.
                            assetMap.Add(key, assetList);
                        }
                    }
                }
            }   
        }
    }
	
}
