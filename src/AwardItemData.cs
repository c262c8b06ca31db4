/*
 * Loads the assets for a list of award containers one container at a time and queues the results
 * for a popup to show. FillData stores the list and a callback, then DownloadAwardDataList takes
 * the container at index 0, starts up to three asset loads for it and waits. The load callbacks
 * share DownloadCount and mCurrentDownloadItem, and whichever finishes last queues the shared
 * AwardItemAssets, removes the container and moves on to the next. When the list is empty, Loaded
 * becomes true and the callback runs. The popup then drains the queue through HasData and
 * PopOneItem.
 */
using System.Collections.Generic;
using UnityEngine;

public class AwardItemData : PopupUIData
{
	public AwardItemData()
	{
	
	}

	public delegate void LoadedCallback();

	public override string LayoutName
	{
		get { return "UI/Layouts/PopupItem_Layout.txt"; }
	}
	
	public override string RootWidgetName
	{
		get { return "root uiwidget Gift_Awarded"; }
	}

	public string CloseButtonName
	{
		get { return "GreenDoneBTN"; }
	}

	public string ItemImageName
	{
		get { return "new Icon ITEM_HERE 3"; }
	}

	public string ItemNameName
	{
		get { return "Item Name"; }
	}

	/// <summary>
	/// Filled in place by the load callbacks; one instance is shared by all loads of a container.
	/// </summary>
	public class AwardItemAssets
	{
		public Texture2D Image;
		public GameObject Prefab;
		public string Name;
		public AwardItemAssets()
		{}
	}
	
	private LoadedCallback mLoadedCallback;
	private List<GSFAssetContainer> mDataList;

	/// <summary>
	/// Queue of finished items in load order; PopOneItem takes from the front.
	/// </summary>
	private List<AwardItemAssets> mAwardItemAssetsList = new List<AwardItemAssets>();
	private bool mLoaded;

	public bool Loaded { get { return this.mLoaded; } }

	public void FillData(List<GSFAssetContainer> listOfAwards, LoadedCallback callback)
	{
		this.mLoadedCallback = callback;
		this.mDataList = listOfAwards;
		DownloadAwardDataList();
	}

	public void ClearData()
	{
		this.mDataList = null;
		mAwardItemAssetsList.Clear();
		mAwardItemAssetsList = null;
	}

	/// <summary>
	/// Returns the oldest queued item and removes it, or null when nothing is queued, so repeated
	/// calls walk the items in the order they finished loading.
	/// </summary>
	public AwardItemAssets PopOneItem()
	{
		if (this.mAwardItemAssetsList != null && this.mAwardItemAssetsList.Count > 0)
		{
			AwardItemAssets assets = mAwardItemAssetsList[0];
			mAwardItemAssetsList.Remove(assets);
			return assets;
		}
		return null;
	}

	public override bool HasData()
	{
		// Drops items whose loads set neither a name nor an image, such as a prefab-only
		// container, so a queue holding only such items gives false and PopupController opens no
		// popup.
		mAwardItemAssetsList.RemoveAll( delegate(AwardItemAssets item) {  return (item.Name == null && item.Image == null); } );
		return this.mAwardItemAssetsList.Count > 0;
	}
	
	GSFAssetContainer mCurrentDownloadItem;
	/// <summary>
	/// Recurses through the loader: each finished container is removed from mDataList before this
	/// runs again, so index 0 is always the next one to load.
	/// </summary>
	private void DownloadAwardDataList()
	{
		if (this.mDataList != null && this.mDataList.Count > 0)
		{
			this.mCurrentDownloadItem = this.mDataList[0];
			DownloadAwardData(this.mCurrentDownloadItem);
		}
		else
		{
			this.mLoaded = true;
			if (this.mLoadedCallback != null)
			{
				this.mLoadedCallback();
			}
		}
	}

	private volatile int DownloadCount;
	private void DownloadAwardData(GSFAssetContainer awardContainer)
	{
		// Every increment below happens before the first LoadAsset call, so a callback that runs
		// before LoadAsset returns cannot bring the count to zero while other loads are still to
		// be started.
		DownloadCount = 0;
		AwardItemAssets assets = new AwardItemAssets();
		
		if (awardContainer != null && awardContainer.assetMap.ContainsKey("Images"))
		{
			if (awardContainer.assetMap["Images"].Count > 0) DownloadCount++;
			// The keys are nested: Prefab_Unity3D is looked at only when Images exists, and Text
			// only when both exist. With nonempty Images and Prefab_Unity3D lists and no Text key
			// the count is 2, and the second callback to arrive queues the item.
			if (awardContainer != null && awardContainer.assetMap.ContainsKey("Prefab_Unity3D"))
			{
				if (awardContainer.assetMap["Prefab_Unity3D"].Count > 0) DownloadCount++;
				if (awardContainer != null && awardContainer.assetMap.ContainsKey("Text"))
				{
					if (awardContainer.assetMap["Text"].Count > 0)
					{
						DownloadCount++;
						// Each started load must call back exactly once for the count to reach
						// zero; a key with an empty list starts nothing, so it is not counted.
						DownloadManager.LoadAsset(awardContainer.assetMap["Text"][0], LoadTextCB, typeof(TreeNode), 
						                          assets, true, false, errorCallback);
					}
				}

				if (awardContainer.assetMap["Prefab_Unity3D"].Count > 0)
				{
					DownloadManager.LoadAsset(awardContainer.assetMap["Prefab_Unity3D"][0], LoadGameObjectCB, 
					                          typeof(GameObject), assets, true, false, errorCallback);
				}
			}

			if (awardContainer.assetMap["Images"].Count > 0)
			{
				DownloadManager.LoadAsset(awardContainer.assetMap["Images"][0], LoadImageCB, typeof(Texture2D), 
				                          assets, true, false, errorCallback);
			}
		}

		// Nothing was started, for example no Images key or only empty lists: the container is
		// dropped and the next one is tried at once.
		if(DownloadCount == 0)
		{
			this.mDataList.Remove(awardContainer);
			DownloadAwardDataList();
		}
	}

	/// <summary>
	/// The three load callbacks differ only in which field they fill; each one decrements the
	/// shared count, and the one that reaches zero finishes the container.
	/// </summary>
	private void LoadGameObjectCB(string path, object gameObject, object param)
	{
		AwardItemAssets assets = param as AwardItemAssets;
		if (assets != null)
		{
			assets.Prefab = gameObject as GameObject;
		}

		DownloadCount--;
		if(DownloadCount == 0)
		{
			this.mAwardItemAssetsList.Add(assets);
			this.mDataList.Remove(mCurrentDownloadItem);
			DownloadAwardDataList();
		}
	}
	
	private void LoadImageCB(string path, object image, object param)
	{
		AwardItemAssets assets = param as AwardItemAssets;
		if (assets != null)
		{
			assets.Image = image as Texture2D;
		}
		DownloadCount--;
		if(DownloadCount == 0)
		{
			this.mAwardItemAssetsList.Add(assets);
			this.mDataList.Remove(mCurrentDownloadItem);
			DownloadAwardDataList();
		}
	}

	private void LoadTextCB(string path, object treeNode, object param)
	{
		AwardItemAssets assets = param as AwardItemAssets;
		if (assets != null)
		{
			TreeNode node = treeNode as TreeNode;
			// The name is the value of the first child of the loaded text tree.
			assets.Name = node.children[0].value as string;
		}
		DownloadCount--;
		if(DownloadCount == 0)
		{
			this.mAwardItemAssetsList.Add(assets);
			this.mDataList.Remove(mCurrentDownloadItem);
			DownloadAwardDataList();
		}
	}

	/// <summary>
	/// Logs the path of the asset that failed to load.
	/// </summary>
	private void errorCallback(string path, object asset, object param)
	{
		Debugger.LogError("Theres a corrupted asset in the reward with path : " + path);
	}
}
