/*
 * Loads the assets a connect-the-dots microgame needs, one at a time, and reports when all of them
 * are ready. The constructor fills a list with one container per asset. Each Update walks that
 * list in order and starts at most one download. The download callback marks the container loaded,
 * which lets a later Update move on to the next entry. Entries with an empty file name count as
 * loaded and are never downloaded, and callers poll AreAssetsLoaded before reading patternAssetGO
 * or sparkleAssetGO.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MgConnectTheDotsAssetLoadingScript:MonoBehaviour {
	
	/// <summary>
	/// Entries are looked up by AssetContainerId cast to int, so SetupAssets must add them in enum
	/// order: Pattern at 0, Sparkle at 1.
	/// </summary>
	private List<AssetContainer> mAssetContainerList = new List<AssetContainer>();

	public MgConnectTheDotsAssetLoadingScript() {
		SetupAssets();
	}

	private enum AssetContainerId {
		Pattern = 0,
		Sparkle = 1,
		GameIcon = 2
	}

	/// <summary>
	/// A new name only takes effect if set before the first Update, because Update marks an
	/// empty-named entry loaded and a loaded entry is never requested again.
	/// </summary>
	public string patternFileName {
		get {
			AssetContainer container = mAssetContainerList[ (int)AssetContainerId.Pattern ];
			return container.assetFileName;
		}
		set {
			AssetContainer container = mAssetContainerList[ (int)AssetContainerId.Pattern ];
			container.assetFileName = value;
		}	
	}

	/// <summary>
	/// Null until the download has finished, and also null when the loaded object is not a
	/// UnityEngine.Object.
	/// </summary>
	public UnityEngine.Object patternAssetGO {
		get {
			AssetContainer container = mAssetContainerList[ (int)AssetContainerId.Pattern ];
			return container.assetObject as UnityEngine.Object;
		}
	}

	private AssetContainer patternAssetContainer {
		get {
			return mAssetContainerList[ (int)AssetContainerId.Pattern ];
		}
	}

	public UnityEngine.Object sparkleAssetGO {
		get {
			AssetContainer container = mAssetContainerList[ (int)AssetContainerId.Sparkle ];
			return container.assetObject as UnityEngine.Object;
		}
	}

	private AssetContainer sparkleAssetContainer {
		get {
			return mAssetContainerList[ (int)AssetContainerId.Sparkle ];
		}
	}


	/// <summary>
	/// Each container's loaded flag is checked in list order, and the first one not yet loaded
	/// makes the result false.
	/// </summary>
	public bool AreAssetsLoaded() {
		foreach( AssetContainer container in mAssetContainerList ) {
			if( container.IsAssetLoaded() == false ) {
				return false;
			}
		}
		return true;
	}

	
	/// <summary>
	/// Receives back, as param, the container that LoadAsset passed to DownloadManager.LoadAsset;
	/// on either error return the container's fields are left unchanged.
	/// </summary>
	private void OnLoadAsset(string path, object gameObjectLoaded, object param) {
		if( param == null ) {
			Debugger.LogError("MgConnectTheDots.OnLoadAsset: param == null");
			return;
		}
		else if( gameObjectLoaded == null ) {
			Debugger.LogError("MgConnectTheDots.OnLoadAsset: Failed to load " + path);
			return;
		}

		AssetContainer container = param as AssetContainer;
		
		container.assetObject = gameObjectLoaded;

		container.loading = false;
		container.loaded = true;
	}

	private void LoadAsset(AssetContainer assetContainer){
		if (assetContainer == null) {
			return;
		}

		if( assetContainer.assetFileName == string.Empty ) {
			return;
		}
		
		// Set before the request so that later Update passes wait on this entry instead of
		// requesting it a second time; the container is passed as the last argument so OnLoadAsset
		// knows which entry finished.
		assetContainer.loading = true;
		
		DownloadManager.LoadAsset(assetContainer.assetFileName, OnLoadAsset, assetContainer.assetType, assetContainer);
	}

	private void SetupAssets() {
		// Load Pattern
		mAssetContainerList.Add( new AssetContainer( string.Empty, typeof(GameObject) ) );

		// Load Sparkle Effect
		mAssetContainerList.Add( new AssetContainer( "UI/Skins/Task/MgConnectTheDots/MicroConncetDots_Sparkle.unity3d", typeof(GameObject) ) );
	}

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
		
		// Example: with the pattern name empty and the sparkle not yet loaded, the first frame
		// marks the pattern loaded, requests the sparkle and stops; later frames stop at the
		// sparkle until OnLoadAsset sets its loaded flag.
		foreach( AssetContainer container in mAssetContainerList ) {
			if( container.assetFileName == string.Empty ) {
				// assumes loaded
				container.loaded = true;
			}
			else if( container.IsAssetLoaded() == false ) {
				if( container.IsAssetBeingLoaded() == false ) {
					LoadAsset( container );
					break;
				}
				else {
					break;
				}
			}
		}
	}

	/// <summary>
	/// Holds one asset's file name, requested type, loaded object and two progress flags; the flags
	/// go from neither set, to loading, to loaded.
	/// </summary>
	private class AssetContainer {
		private object mAssetObject;
		// loading is true after passing to downloadManager to loadAssets and before loaded returned
		private bool mLoading;
		// loaded is true after loaded is returned
		private bool mLoaded;
		private Type mAssetType;
		private string mAssetFileName = string.Empty;

		public AssetContainer(string name, Type assetType){
			mAssetFileName = name;
			mAssetType = assetType;
		}

		public string assetFileName {
			get {
				return mAssetFileName;
			}
			set { 
				mAssetFileName = value;
			}
		}

		public object assetObject {
			get {
				return mAssetObject;
			}
			set {
				mAssetObject = value;
			}
		}

		public bool loading {
			get {
				return mLoading;
			}
			set {
				mLoading = value;
			}
		}

		public bool loaded {
			get {
				return mLoaded;
			}
			set {
				mLoaded = value;
			}
		}

		public Type assetType {
			get {
				return mAssetType;
			}
		}

		public bool IsAssetLoaded() {
			return loaded;
		}

		public bool IsAssetBeingLoaded() {
			return loading;
		}
	}
}
