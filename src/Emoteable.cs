/*
 * Gives an inventory item an emote. Its text asset is downloaded to learn the emote name, which
 * marks the assets as loaded, and a click plays that emote and consumes the item if it is
 * consumable.
 */
using System.Collections.Generic;

public class Emoteable : ItemBehaviour
{
	public string emoteName = string.Empty;

	public Emoteable(ItemBase item, ItemType type) : base(item)
	{
		categories.Add(type);
	}

	public override bool AreAssetsLoaded
	{
		get
		{
			return !string.IsNullOrEmpty(emoteName);
		}
	}

	public override void LoadAssets (List<ItemBase> callers, params object[] parameters) 
	{
		List<GSFAsset> list = null;
		if (!AreAssetsLoaded &&
			mItem.playerItem.item.assetMap.TryGetValue("Text", out list))
		{
			DownloadManager.LoadAsset(list[0], EmoteLoaded, typeof(TreeNode), parameters, true);
		}


		base.LoadAssets(callers, parameters);
	}

	public override void OnInventoryClick(UIWidget widget) 
	{
		PlayerController.Instance.GetComponent<EmoteController>().DoEmote(emoteName, false, -1L);

		if(mItem.playerItem.item.isConsumable)
		{
			InventoryManager.Instance.ConsumeInventoryItem(mItem.playerItem.oid);
		}
		
		base.OnInventoryClick(widget);
	}
	
	private void EmoteLoaded(string path, object treenode, object param) 
	{
		if (treenode == null)
		{
			return;
		}

		// Each "Emote" child overwrites the name, so the last one wins. The load parameters are
		// passed back wrapped in an array.
		foreach (TreeNode child in (treenode as TreeNode).children)
		{
			if (child.TagIs("Emote"))
			{
				emoteName = child.AsString();
			}
		}
		
		OnAssetsLoaded(new object[] { param });
	}
}
