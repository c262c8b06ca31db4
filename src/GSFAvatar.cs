/// <summary>
/// Holds an avatar's descriptive fields for the wire protocol and resolves its 3D model from the
/// asset map. Only dimensions, weight, height, maxOutfits and name are serialized after the base
/// members; m3dModel is derived on demand. Reading model calls SetModel on first use. SetModel gets
/// the map through AssetMap, which puts a non-empty local map into AssetCache and otherwise falls
/// back to the cached map for the same oid.
/// </summary>
public class GSFAvatar : GSFAssetContainer {
    public string dimensions;
    public double weight;
    public double height;
    public short maxOutfits;
    public string name;
    private GSFAsset m3dModel;
    public GSFAvatar() {
    }
    public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output) {
        base.SerializeMembers(protocol, output);
        output.Write(dimensions);
        output.Write(weight);
        output.Write(height);
        output.Write(maxOutfits);
        output.Write(name);
    }
    public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input) {
        base.DeserializeMembers(protocol, input);
        dimensions = input.ReadString();
        weight = input.ReadDouble();
        height = input.ReadDouble();
        maxOutfits = input.ReadShort();
        name = input.ReadString();
    }
    public GSFAsset model {
        get {
            // m3dModel stays null when no prefab qualifies, so each later read of model runs
            // SetModel again.
            if (m3dModel == null) {
                SetModel();
            }
            return m3dModel;
        }
    }
    public System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GSFAsset>> AssetMap {
        get {
            if (assetMap != null && assetMap.Count > 0) {
                AssetCache.Instance.Add(oid, assetMap);
                return assetMap;
            }
            return AssetCache.Instance.Find(oid);
        }
    }
    private void SetModel() {
        System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GSFAsset>> map = AssetMap;
        if (map != null) {
            System.Collections.Generic.List<GSFAsset> prefabs;
            if (map.TryGetValue("Prefab_Unity3D", out prefabs)) {
                foreach (GSFAsset asset in prefabs) {
                    // The asset named PF__Avatar.unity3d is skipped and every other prefab is
                    // assigned in turn, so the last one in the list wins.
                    if (asset.resName == "PF__Avatar.unity3d") {
                    } else {
                        m3dModel = asset;
                    }
                }
            } else {
                Debugger.LogError("No such Key in Dictionary " + oid);
            }
        } else {
            Debugger.LogError("AssetMap is empty");
        }
    }
    public override void SerializeFrom(TreeNode root) {
        base.SerializeFrom(root);
    }
}
