/*
 * Carries one inventory item a player owns: the item definition, placement IDs and position,
 * growth and decay dates, attached items and counters. Both protocol methods move the base fields
 * and then all twenty-eight members in declaration order; attached items come back through
 * ReadObjectList as further GSFPlayerItem objects. The icon, prefab and name properties are never
 * serialized. Each one looks in the item's asset map while its private cache is null and keeps
 * what it finds. SerializeFrom replaces item from a tree node.
 */
using System;
using System.Collections.Generic;

public class GSFPlayerItem : GSFPlayerInventoryObject
{
	public GSFItem item;

	public string secretCode;

	public int ordinal;

	public GSFOID parentPioId;

	public GSFOID slotId;

	public GSFOID playerAvatarOutfitId;

	public GSFInventoryPosition inventoryPosition;

	public GSFOID playerMazePiecesId;

	public bool isYard;

	public GSFOID playerMazeId;

	public GSFOID playerAvatarId;

	public GSFOID playerId;

	public bool isItemUsed;

	public GSFOID playerContainerId;

	public GSFOID placedPlayerContainerId;

	public int sellPrice;

	public GSFOID storeThemeID;

	public DateTime? createDate;

	public DateTime? growthCompletionDate;

	public DateTime? growthStartDate;

	public DateTime? matureEndDate;

	public DateTime? decayEndDate;

	public DateTime? harvestDate;

	public List<GSFPlayerItem> attachedItems;

	public GSFOID sendingID;

	public int quantity;

	public int unitsToExpire;

	public int qualityIndex;

	/// <summary>
	/// A null cache means search again, so a failed lookup repeats on every read, while a found
	/// asset is kept even after item is replaced.
	/// </summary>
	private GSFAsset mIcon;

	private GSFAsset mPrefab;

	private GSFAsset mName;

	/// <summary>
	/// Makes two passes over Images. The first takes the first Inventory Icon, or an Exterior Icon
	/// whose resource name contains tier1; &amp;&amp; binds tighter than ||, so tier1 restricts
	/// only Exterior Icon. Failing that, the second pass takes the first image outside the Wheel
	/// Icon group. Example: with Wheel Icon, then Exterior Icon named house_tier2, the first pass
	/// finds nothing, and the second skips index 0 and returns index 1.
	/// </summary>
	public GSFAsset icon
	{
		get
		{
			// item must be non-null whenever the cache is empty, because item.assetMap is read
			// without a check; a missing Images key leaves the icon null.
			if (this.mIcon == null && this.item.assetMap != null && this.item.assetMap.ContainsKey("Images"))
			{
				List<GSFAsset> images = this.item.assetMap["Images"];
				int i = 0;
				while (i < images.Count && this.mIcon == null)
				{
					if (!(images[i].groupName == "Inventory Icon" || images[i].groupName == "Exterior Icon" && images[i].resName.Contains("tier1")))
					{
						i++;
					}
					else
					{
						this.mIcon = images[i];
					}
				}
				int j = 0;
				// If every image is a Wheel Icon, mIcon stays null and null is returned.
				while (j < images.Count && this.mIcon == null)
				{
					if (images[j].groupName == "Wheel Icon")
					{
						j++;
					}
					else
					{
						this.mIcon = images[j];
					}
				}
			}
			return this.mIcon;
		}
		set
		{
			this.mIcon = value;
		}
	}

	public GSFAsset prefab
	{
		get
		{
			if (this.mPrefab == null && this.item.assetMap != null && this.item.assetMap.ContainsKey("Prefab_Unity3D"))
			{
				// Uses the first Prefab_Unity3D entry, so that list must not be empty or the
				// indexer throws; the name getter below does the same with Text.
				this.mPrefab = this.item.assetMap["Prefab_Unity3D"][0];
			}
			return this.mPrefab;
		}
	}

	public GSFAsset name
	{
		get
		{
			if (this.mName == null && this.item.assetMap != null && this.item.assetMap.ContainsKey("Text"))
			{
				this.mName = this.item.assetMap["Text"][0];
			}
			return this.mName;
		}
	}

	public GSFPlayerItem() : base()
	{
	}

	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		base.SerializeMembers(protocol, output);
		output.Write(this.item);
		output.Write(this.secretCode);
		output.Write(this.ordinal);
		output.Write(this.parentPioId);
		output.Write(this.slotId);
		output.Write(this.playerAvatarOutfitId);
		output.Write(this.inventoryPosition);
		output.Write(this.playerMazePiecesId);
		output.Write(this.isYard);
		output.Write(this.playerMazeId);
		output.Write(this.playerAvatarId);
		output.Write(this.playerId);
		output.Write(this.isItemUsed);
		output.Write(this.playerContainerId);
		output.Write(this.placedPlayerContainerId);
		output.Write(this.sellPrice);
		output.Write(this.storeThemeID);
		output.Write(this.createDate);
		output.Write(this.growthCompletionDate);
		output.Write(this.growthStartDate);
		output.Write(this.matureEndDate);
		output.Write(this.decayEndDate);
		output.Write(this.harvestDate);
		output.Write(this.attachedItems);
		output.Write(this.sendingID);
		output.Write(this.quantity);
		output.Write(this.unitsToExpire);
		output.Write(this.qualityIndex);
	}

	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		base.DeserializeMembers(protocol, input);
		this.item = (GSFItem)input.ReadObject(typeof(GSFItem));
		this.secretCode = input.ReadString();
		this.ordinal = input.ReadInt();
		this.parentPioId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.slotId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerAvatarOutfitId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.inventoryPosition = (GSFInventoryPosition)input.ReadObject(typeof(GSFInventoryPosition));
		this.playerMazePiecesId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.isYard = input.ReadBool();
		this.playerMazeId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerAvatarId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.playerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.isItemUsed = input.ReadBool();
		this.playerContainerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.placedPlayerContainerId = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.sellPrice = input.ReadInt();
		this.storeThemeID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.createDate = input.ReadUtcDate();
		this.growthCompletionDate = input.ReadUtcDate();
		this.growthStartDate = input.ReadUtcDate();
		this.matureEndDate = input.ReadUtcDate();
		this.decayEndDate = input.ReadUtcDate();
		this.harvestDate = input.ReadUtcDate();
		this.attachedItems = input.ReadObjectList<GSFPlayerItem>();
		this.sendingID = (GSFOID)input.ReadObject(typeof(GSFOID));
		this.quantity = input.ReadInt();
		this.unitsToExpire = input.ReadInt();
		this.qualityIndex = input.ReadInt();
	}

	/// <summary>
	/// Each direct child tagged Item is parsed into a new GSFItem, which is assigned only once
	/// filled. The last such child wins, and with none item is unchanged.
	/// </summary>
	public void SerializeFrom(TreeNode root)
	{
		foreach (TreeNode child in root.children)
		{
			if (!child.TagIs("Item"))
			{
				continue;
			}
			GSFItem parsedItem = new GSFItem();
			parsedItem.SerializeFrom(child);
			this.item = parsedItem;
		}
	}
}
