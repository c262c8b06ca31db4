/*
 * Plain data holder pairing a GSFAsset with an AssetBundle, flag and name.
 */
using UnityEngine;

public class SceneAsset
{
    public GSFAsset asset;

    public AssetBundle assetBundle;

    public bool additive;

    /// <summary>
    /// Starts empty rather than null.
    /// </summary>
    public string name = string.Empty;
}
