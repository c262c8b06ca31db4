using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One kind of item a task asks for (or a delivery target): which item it is (Id as the task's
/// rules and TaskItems name it, GSFOid as the CMS item), how many to collect and to spawn, where
/// (SetPoints), its asset bundle, how the task shows it, and the microgame it may carry. Its
/// display name and icon come from the CMS item on request.
/// </summary>
public class TaskObjectInfo
{
	/// <summary>
	/// What a mini game task tells the player before its game starts.
	/// </summary>
	public class MiniGameInfo
	{
		public string GameIntro = string.Empty;
	}

	public delegate void IconCallback(Texture2D texture);
	public delegate void RealNameCallback(TaskObjectInfo objectInfo, object userData);

	public string Id;
	public GSFOID GSFOid;
	public string AssetBundle;
	public int CollectAmount;
	public int SpawnAmount;
	public int amountCollectedAtStart = 0;
	public bool ShowInUI;
	public string npcName;
	public List<string> SetPoints;
	public string iconPath;
	public bool UseItemSync;
	public bool Follow;
	public bool Cinematic;
	public int CountFailedItems = 0;
	public MicrogameType MicroGameType;
	public MicrogameConfiguration MicroGameConfiguration;
	public MiniGameInfo MinigameInfo = new MiniGameInfo();

	public string realName = string.Empty;
	public string realPluralName = string.Empty;

	private Texture2D mIcon;
	private bool mNameLoaded = false;

	public TaskObjectInfo(string assetBundle, int collectAmount, int spawnAmount, bool showInUI, string id, string npcName, GSFOID gsfOid, List<string> setPoints, string iconPath, bool useItemSync, MicrogameType microGameType, MicrogameConfiguration microGameConfiguration)
	{
		this.AssetBundle = assetBundle;
		this.CollectAmount = collectAmount;
		this.SpawnAmount = spawnAmount;
		this.ShowInUI = showInUI;
		this.Id = id;
		this.npcName = npcName;
		this.GSFOid = gsfOid;
		this.SetPoints = setPoints ?? new List<string>();
		this.iconPath = iconPath;
		this.UseItemSync = useItemSync;
		this.MicroGameType = microGameType;
		this.MicroGameConfiguration = microGameConfiguration;
	}

	/// <summary>
	/// The item's icon: the iconPath given in the task, or else the CMS item's inventory icon.
	/// The callback gets the texture once it is loaded (at once when it already is).
	/// </summary>
	public void GetIcon(IconCallback callback, Task task)
	{
		if (mIcon != null)
		{
			callback(mIcon);
			return;
		}
		if (!string.IsNullOrEmpty(iconPath))
		{
			DownloadManager.LoadAsset(iconPath, OnIconLoaded, typeof(Texture2D), callback, false);
			return;
		}
		if (GSFOid == null)
		{
			return;
		}
		InventoryManager.Instance.GetCMSItemById(GSFOid, delegate(GSFItem item, object[] parameters)
		{
			GSFAsset icon = FindIcon(item);
			if (icon != null)
			{
				iconPath = icon.fullUrl;
				DownloadManager.LoadAsset(icon, OnIconLoaded, typeof(Texture2D), callback, false);
			}
		}, null);
	}

	private void OnIconLoaded(string path, object texture, object param)
	{
		mIcon = texture as Texture2D;
		IconCallback callback = param as IconCallback;
		if (callback != null && mIcon != null)
		{
			callback(mIcon);
		}
	}

	/// <summary>
	/// The first "Inventory Icon" image of the item, else its first image that is no wheel icon.
	/// </summary>
	private static GSFAsset FindIcon(GSFItem item)
	{
		List<GSFAsset> images;
		if (item == null || item.assetMap == null || !item.assetMap.TryGetValue("Images", out images))
		{
			return null;
		}
		foreach (GSFAsset image in images)
		{
			if (image.groupName == "Inventory Icon")
			{
				return image;
			}
		}
		foreach (GSFAsset image in images)
		{
			if (image.groupName != "Wheel Icon")
			{
				return image;
			}
		}
		return null;
	}

	/// <summary>
	/// Loads realName and realPluralName from the CMS item's text ("Name", "Plural_Name"), then
	/// calls back (at once when they are already loaded).
	/// </summary>
	public void GetRealName(RealNameCallback callback)
	{
		GetRealName(callback, null);
	}

	public void GetRealName(RealNameCallback callback, object userData)
	{
		if (mNameLoaded || GSFOid == null)
		{
			callback(this, userData);
			return;
		}
		InventoryManager.Instance.GetCMSItemById(GSFOid, delegate(GSFItem item, object[] parameters)
		{
			List<GSFAsset> texts;
			if (item != null && item.assetMap != null && item.assetMap.TryGetValue("Text", out texts) && texts.Count > 0)
			{
				DownloadManager.LoadAsset(texts[0], delegate(string path, object node, object param)
				{
					TreeNode text = node as TreeNode;
					if (text != null)
					{
						foreach (TreeNode value in text.children)
						{
							if (value.tag == "Name")
							{
								realName = value.value.ToString();
							}
							else if (value.tag == "Plural_Name")
							{
								realPluralName = value.value.ToString();
							}
						}
					}
					mNameLoaded = true;
					callback(this, userData);
				}, typeof(TreeNode), null, false);
			}
			else
			{
				callback(this, userData);
			}
		}, null);
	}
}
