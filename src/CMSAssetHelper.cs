/*
 * Rewrites the string values in a TreeNode tree into CDN delivery URLs and looks up assets by name
 * in GSFAsset maps. RewriteAssetPaths walks the tree depth-first and, for each non-empty node
 * value, asks GetCdnIdFromAssetContainer for a cdnId. That call goes through GetCdnIdFromAssetMap
 * and then GetAssetFromAssetMap, which does the actual scan. GetAssetUrls separately flattens the
 * fullUrl of every asset in a list of containers. Null inputs are logged and produce null or an
 * empty list rather than an exception.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CMSAssetHelper
{
    public static void RewriteAssetPaths(GSFAssetContainer assetContainer, TreeNode dataTextNode)
    {
        if (assetContainer == null || assetContainer.assetMap == null || dataTextNode == null)
        {
            Debugger.LogError("Passed null to CMSAssetHelper RewriteAssetPaths");
            return;
        }

        // Only the children's values are rewritten; the value of the node passed in is never
        // changed, including at the top level.
        if (!dataTextNode.hasChildren)
        {
            return;
        }

        foreach (TreeNode curNode in dataTextNode.children)
        {
            // Empty values are skipped, but their children are still visited below. For example, a
            // node whose value is "icon.png", with a matching asset whose cdnId is "abc", becomes
            // GameSettings.assetDeliveryURL followed by "abc".
            if (curNode.AsString() != String.Empty)
            {
                // Attempt to find a CDN Id for the given asset and rewrite with the fulLUrl
                string cdnId = CMSAssetHelper.GetCdnIdFromAssetContainer(assetContainer, curNode.AsString());
                // With no matching asset the node keeps its original value.
                if (cdnId != null)
                {
                    curNode.value = GameSettings.assetDeliveryURL + cdnId;
                }
            }

            // The recursion runs after the node's own value has been replaced, so the children are
            // looked up by their own values, not by the parent's new URL.
            if (curNode.hasChildren)
            {
                // Recursively rewrite links found in the child nodes
                RewriteAssetPaths(assetContainer, curNode);
            }
        }
    }

    public static string GetCdnIdFromAssetContainer(GSFAssetContainer assetContainer, string resName)
    {
        if (assetContainer == null || resName == null)
        {
            Debugger.LogError("Passed null to CMSAssetHelper GetCdnIdFromPlayerItemDO");
            return null;
        }

        if (assetContainer.assetMap == null)
        {
            return null;
        }

        return GetCdnIdFromAssetMap(assetContainer.assetMap, resName);
    }

    public static string GetCdnIdFromAssetMap(Dictionary<string, List<GSFAsset>> assetMap, string resName)
    {
        // The two-argument form always uses full-name matching.
        return GetCdnIdFromAssetMap(assetMap, resName, true);
    }

    public static string GetCdnIdFromAssetMap(Dictionary<string, List<GSFAsset>> assetMap, string resName, bool compareFullResName)
    {
        if (assetMap == null)
        {
            return null;
        }

        GSFAsset matchedAsset = GetAssetFromAssetMap(assetMap, resName, compareFullResName);
        if (matchedAsset == null)
        {
            return null;
        }
        else
        {
            return matchedAsset.cdnId;
        }
    }

    public static GSFAsset GetAssetFromAssetMap(Dictionary<string, List<GSFAsset>> assetMap, string resName)
    {
        return GetAssetFromAssetMap(assetMap, resName, true);
    }

    /// <summary>
    /// Returns the first asset found while enumerating every list in the map, so the result depends
    /// on dictionary enumeration order when several assets match. With compareFullResName true,
    /// names are compared through StringUtility.Match. With it false, any asset whose resName
    /// contains resName matches, so "hat" finds "red_hat.png". Assets with a null resName are
    /// skipped in that mode.
    /// </summary>
    public static GSFAsset GetAssetFromAssetMap(Dictionary<string, List<GSFAsset>> assetMap, string resName, bool compareFullResName)
    {
        if (assetMap == null || resName == null)
        {
            Debugger.LogError("Passed null to CMSAssetHelper GetAssetFromAssetMap");
            return null;
        }

        foreach (KeyValuePair<string, List<GSFAsset>> kvp in assetMap)
        {
            foreach (GSFAsset asset in kvp.Value)
            {
                if (compareFullResName)
                {
                    if (StringUtility.Match(asset.resName, resName))
                    {
                        return asset;
                    }
                }
                else
                {
                    if (asset.resName != null)
                    {
                        if (asset.resName.Contains(resName))
                        {
                            return asset;
                        }
                    }
                }
            }
        }

        return null;
    }

    public static List<string> GetAssetUrls(List<GSFAssetContainer> assetList)
    {
        List<string> assetUrls = new List<string>();

        if (assetList == null)
        {
            Debugger.LogError("Passed null to CMSAssetHelper GetAssetUrls");
            return assetUrls;
        }

        // Containers whose assetMap is null are logged and skipped, and the rest are still
        // collected.
        foreach (GSFAssetContainer assetContainer in assetList)
        {
            if (assetContainer.assetMap != null)
            {
                foreach (KeyValuePair<string, List<GSFAsset>> kvp in assetContainer.assetMap)
                {
                    foreach (GSFAsset asset in kvp.Value)
                    {
                        // Duplicates are kept: an asset listed under two keys contributes its URL
                        // twice.
                        assetUrls.Add(asset.fullUrl);
                    }
                }
            }
            else
            {
                Debugger.LogError("Found null asset or assetMap in CMSAssetHelper GetAssetUrls");
            }
        }

        return assetUrls;
    }
}
