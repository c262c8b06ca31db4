/*
 * Holds one shared in-memory map from each GSFOID to named lists of GSFAsset, filled by Add, read
 * by Find and emptied by Clear.
 */
using System;
using System.Collections.Generic;

public class AssetCache {

	public static readonly AssetCache Instance = new AssetCache();

	private Dictionary<GSFOID, Dictionary<String, List<GSFAsset>>> mAssetList = new Dictionary<GSFOID, Dictionary<string, List<GSFAsset>>>();

	public Dictionary<string, List<GSFAsset>> Find(GSFOID oid) {

		if (oid == null) {
			return null;
		}

		Dictionary<string, List<GSFAsset>> assetMap = null;

		// A miss returns a new empty map that is not stored here.
		if(!mAssetList.TryGetValue(oid, out assetMap)) {
			assetMap = new Dictionary<string, List<GSFAsset>>();
		}

		return assetMap;	
	}

	public void Add(GSFOID oid, Dictionary<string, List<GSFAsset>> assetMap) {

		if (!mAssetList.ContainsKey(oid)) {
			mAssetList.Add(oid, assetMap);
		}
	}

	public void Clear() {
		mAssetList.Clear();
	}
}
