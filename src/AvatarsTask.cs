/*
 * Collects the player avatar list from a get-avatars service response, then registers each
 * avatar's asset map with CMSVerify under a name taken from its Unity3D prefab.
 * ResponseHandlerCallback must store the list before LoadQuestsAssets runs, or loading returns
 * false.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class AvatarsTask : LoadAssetsTask {
	private List<GSFPlayerAvatar> mPlayerAvatars;

	public AvatarsTask() {
		dump = new CMSDump("Avatars");
	}

	protected override void ResponseHandlerCallback(GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext) {
		Debug.Log("AvatarsTask.ResponseHandlerCallback");
		if (response.Body is GSFGetAvatarsSvc.GSFResponse) {
			GSFGetAvatarsSvc.GSFResponse rsp = (GSFGetAvatarsSvc.GSFResponse)response.Body;
			mPlayerAvatars = rsp.avatars;
		} else {
			Debug.LogError("CMSVerify: response.Body is not GSFGetBuildObjectsSvc.GSFResponse");
		}
	}

	public override bool LoadQuestsAssets() {
		Debug.Log("Starts Avatars Assets Loading ............ " + (mPlayerAvatars == null ? 0 : mPlayerAvatars.Count));
		if (mPlayerAvatars == null) {
			Debug.LogError("Avatars asset map is not loaded");
			return false;
		}

		// The dump is emptied at the start of every load.
		dump.Clear();
		foreach (GSFPlayerAvatar pa in mPlayerAvatars) {
			string aName = GetAssetName(pa);
			Debug.Log(string.Format("Asset Name = {0}, {1}", aName, pa.oid));
			// Avatars with no asset map are skipped without error, and a rejected map is only
			// logged, so the method still returns true.
			if (pa.avatar.assetMap != null 
				&& !CMSVerify.Instance.AddContent(pa.avatar.assetMap, null, aName)) {
				Debug.LogError(string.Format("ERROR: Failed to load avatar asset: name = {0}, {1}", aName, pa.avatar.oid));
			}
		}   
		return true;
	}
	
	public string GetAssetName(GSFPlayerAvatar pa) {              
		if(pa.avatar.assetMap != null && pa.avatar.assetMap.ContainsKey("Prefab_Unity3D")) {
			foreach(GSFAsset a in pa.avatar.assetMap["Prefab_Unity3D"]) {
				string assetName = a.resName;
				if (!string.IsNullOrEmpty(assetName)) {
					// The cut is case-insensitive because the index comes from the lowercased
					// name, e.g. "Hero.Unity3D" gives "Hero".
					assetName = assetName.Substring(0, assetName.ToLower().LastIndexOf(".unity3d"));
					return assetName;
				}
			}
		}
		// Used when no prefab entry has a non-empty resource name.
		return pa.avatar.oid.ToString();
	}
}
