/*
 * Describes a game item for the GSF protocol and can also fill it from a tree of tagged nodes.
 * SerializeMembers and DeserializeMembers handle base members first, then the item's fields and
 * two lists in one fixed order. SerializeFrom instead matches child tags by name and sets only
 * some fields. IconUrl is computed lazily: while mIconUrl is null or empty, SetTextureUrl looks up
 * the "Test Picture" entry in the inherited assetMap and takes the first asset's fullUrl.
 */
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Collections.Generic;
using u = UnityEngine;

public class GSFItem : GSFAssetContainer
{
	public DateTime? createDate;
	public int depth;
	public int height;
	public int width;
	public bool isConsumable;
	public bool isPresentable;
	public bool isTradeable;
	public bool isLighting;
	public bool isAnimated;
	public bool acceptsPresentable;
	public bool inContainer;
	public string presentableSlots;
	public int qualityIndex;
	public long sellPrice;
	public long buyPrice;
	public string name;
	public bool isUserSellable;
	public int growthRate;
    public string spawnPoint;
	public int matureDuration;
	public int decayDuration;
	public int quantity;

	/// <summary>
	/// Written and read as object lists; SerializeFrom appends to this list rather than replacing
	/// it.
	/// </summary>
	public List<GSFItemCategory> itemCategories;
	public List<GSFOID> acceptableSlotIds;
	/// <summary>
	/// Cache behind IconUrl, filled by SetTextureUrl; it is not part of SerializeMembers or
	/// DeserializeMembers.
	/// </summary>
	private string mIconUrl ;

	public string localizedName ;


	// --------------------
	public override void SerializeMembers(ProtocolType protocol, GSFIProtocolOutput output)
	{
		// do base class first
		base.SerializeMembers(protocol, output);

		output.Write(createDate);
		output.Write(depth);
		output.Write(height);
		output.Write(width);
		output.Write(isConsumable);
		output.Write(isPresentable);
		output.Write(isTradeable);
		output.Write(isLighting);
		output.Write(isAnimated);
		output.Write(acceptsPresentable);
		output.Write(inContainer);
		output.Write(presentableSlots);
		output.Write(qualityIndex);
		output.Write(sellPrice);
		output.Write(buyPrice);
		output.Write(name);
		output.Write(isUserSellable);
		output.Write(growthRate);
		output.Write(spawnPoint);
		output.Write(matureDuration);
		output.Write(decayDuration);
		output.Write(quantity);
		// The two lists come last, after every scalar field, and DeserializeMembers reads them
		// with ReadObjectList in the same order.
		output.Write(itemCategories);
		output.Write(acceptableSlotIds);
	}
	// --------------------
	public override void DeserializeMembers(ProtocolType protocol, GSFIProtocolInput input)
	{
		// do base class first
		base.DeserializeMembers(protocol, input);

		createDate = input.ReadUtcDate();
		depth = input.ReadInt();
		height = input.ReadInt();
		width = input.ReadInt();
		isConsumable = input.ReadBool();
		isPresentable = input.ReadBool();
		isTradeable = input.ReadBool();
		isLighting = input.ReadBool();
		isAnimated = input.ReadBool();
		acceptsPresentable = input.ReadBool();
		inContainer = input.ReadBool();
		presentableSlots = input.ReadString();
		qualityIndex = input.ReadInt();
		sellPrice = input.ReadLong();
		buyPrice = input.ReadLong();
		name = input.ReadString();
		isUserSellable = input.ReadBool();
		growthRate = input.ReadInt();
		spawnPoint = input.ReadString();
		matureDuration = input.ReadInt();
		decayDuration = input.ReadInt();
		quantity = input.ReadInt();
		itemCategories = input.ReadObjectList<GSFItemCategory>();
		acceptableSlotIds = input.ReadObjectList<GSFOID>();
	}
    /// <summary>
    /// Icon isn't netGSFIExternalizable, it is construted on the client side 
    /// </summary>
	public String IconUrl
	{
		get 
		{
			// If the lookup fails, mIconUrl stays empty, so every later get tries again and logs
			// again whenever the key or its assets are missing.
			if(String.IsNullOrEmpty(mIconUrl))
			{
				SetTextureUrl() ;
			}
			// Can be null or empty when assetMap is null, has no usable "Test Picture" entry, or
			// the first asset's fullUrl is itself empty.
			return mIconUrl ;
		}
	}
	private void SetTextureUrl()
	{
		// A null assetMap is skipped without logging, leaving mIconUrl unchanged.
		if(this.assetMap != null)
		{
			List<GSFAsset> assets;
			
			// The key must match exactly; only the first asset in the list is used and any others
			// are ignored.
			if(this.assetMap.TryGetValue("Test Picture",out assets ))
			{
				if(assets.Count > 0)
				{
					mIconUrl = assets[0].fullUrl;
				}
				else
				{
         
					Debugger.LogError("AssetMap is empty");
				}
			}
			else
			{
				Debugger.LogError("No such Images Key in Dictionary");
			}
		}
	}
	/// <summary>
	/// Unlike DeserializeMembers, this sets only the fields whose tags it knows; fields such as
	/// prices, name and quantity keep their current values, and unknown tags are skipped.
	/// </summary>
	public override void SerializeFrom(TreeNode root)
	{
		base.SerializeFrom(root);
		foreach(TreeNode item in root.children)
		{
			if(item.TagIs("CreateDate"))
			{

			}
			else if(item.TagIs("Depth"))
			{
				this.depth = item.AsInt();
			}
			else if(item.TagIs("Height"))
			{
				this.height = item.AsInt();
			}
			else if(item.TagIs("Width"))
			{
				this.width = item.AsInt();
			}
			else if(item.TagIs("IsConsumable"))
			{
				this.isConsumable = item.AsBool();
			}
			else if(item.TagIs("IsPresentable"))
			{
				this.isPresentable = item.AsBool();
			}
			else if(item.TagIs("IsTradeable"))
			{
				this.isTradeable = item.AsBool();
			}
			else if(item.TagIs("IsLighting"))
			{
				this.isLighting = item.AsBool();
			}
			else if(item.TagIs("IsAnimated"))
			{
				this.isAnimated = item.AsBool();
			}
			else if(item.TagIs("AcceptsPresentable"))
			{
				this.acceptsPresentable = item.AsBool();
			}
			else if(item.TagIs("InContainer"))
			{
				this.inContainer = item.AsBool();
			}
			else if(item.TagIs("PresentableSlots"))
			{
				this.presentableSlots = item.AsString();
			}
			else if(item.TagIs("QualityIndex"))
			{
				this.qualityIndex = item.AsInt();
			}
			else if(item.TagIs("ItemCategories"))
			{
				
				// The list is created only when null, so calling SerializeFrom twice on one item
				// adds the same categories twice.
				if(this.itemCategories == null)
				{
					this.itemCategories = new List<GSFItemCategory>();
				}
				foreach(TreeNode catNode in item.children)
				{
					GSFItemCategory itemCat = new GSFItemCategory();
					itemCat.SerializeFrom(catNode);
					this.itemCategories.Add(itemCat);
				}
			}
			
		}

	}
}
