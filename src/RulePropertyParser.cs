/*
 * Searches and prints a tree of GSFRuleProperty nodes, each holding a component path, a string
 * property dictionary and named groups of child nodes, and pulls asset OIDs for awards and items
 * out of it. GetAwards walks Maps, AwardSets and Awards, and GetItems walks Maps, RuleSets and
 * Rules; both read a bracketed OID list from each leaf into RuledAsset entries.
 * PopulateRuledAssets then requests those assets through QuestManager. AssetMapsDataHandler maps
 * each returned asset back to its position in the list and starts image and JSON downloads, whose
 * handlers pass the loaded object and that position to the caller's callbacks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Globalization;

public static class RulePropertyParser
{
	#region "Constants"
	private const string CHILDRENGROUP_Maps = "Maps";
	private const string CHILDRENGROUP_UnlockMaps = "Unlock Maps";
	private const string CHILDRENGROUP_RuleSets = "RuleSets";
	private const string CHILDRENGROUP_AwardSets = "AwardSets";
	private const string CHILDRENGROUP_Awards = "Awards";
	private const string CHILDRENGROUP_Rules = "Rules";
	private const string HIERARCHY_KEY = "hierarchy";
	private const string HIERARCHY_VALUE_AwardRuleMap = "AwardRuleMap";
    private const string AWARD_PROPERTY_GameEventableTemplateIDs = "GameEventableTemplateIDs";
    private const string RULE_PROPERTY_GameEventableTemplateIDs = "OIDS";
    private const string RULE_PROPERTY_Satisfied = "Satisfied";
	private const string PROPERTY_Count = "Count";
	#endregion
	/// <summary>
	/// Depth-first and preorder: returns root when its joined component path equals hierarchy,
	/// otherwise the first match among the children in group enumeration order, or null.
	/// </summary>
	public static GSFRuleProperty FindRuleProperty(GSFRuleProperty root, string hierarchy)
	{
		if (RulePropertyParser.GetHierarchy(root.components) == hierarchy)
		{
			return root;
		}
		else
		{
			foreach (KeyValuePair<string, List<GSFRuleProperty>> item in root.childrenGroup)
			{
				foreach (GSFRuleProperty rp in item.Value)
				{
					GSFRuleProperty res = FindRuleProperty(rp,hierarchy);
					if (res != null)
					{
						return res;
					}
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// The same depth-first search, matching a node whose property holds exactly the given value
	/// (ordinal string equality); a missing key never matches.
	/// </summary>
	public static GSFRuleProperty FindRulePropertyByPropertyName(GSFRuleProperty root, string propertyName, string value)
	{
		if (root.properties.ContainsKey(propertyName) && root.properties[propertyName] == value)
		{
			return root;
		}
		else
		{
			foreach (KeyValuePair<string, List<GSFRuleProperty>> item in root.childrenGroup)
			{
				foreach (GSFRuleProperty rp in item.Value)
				{
					GSFRuleProperty res = FindRulePropertyByPropertyName(rp,propertyName,value);
					if (res != null)
					{
						return res;
					}
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Unlike the two-argument overload, a node whose path matches but whose Expression lacks the
	/// substring does not end the search; its children are still searched. Contains is a
	/// case-sensitive substring test, so "Level" matches "Level&gt;3".
	/// </summary>
	public static GSFRuleProperty FindRuleProperty(GSFRuleProperty root, string hierarchy, string expression)
	{
		if (RulePropertyParser.GetHierarchy(root.components) == hierarchy)
		{
			if(root.properties.ContainsKey("Expression") && root.properties["Expression"] != null && root.properties["Expression"].Contains(expression))
			{
				return root;
			}
		}

		foreach (KeyValuePair<string, List<GSFRuleProperty>> item in root.childrenGroup)
		{
			foreach (GSFRuleProperty rp in item.Value)
			{
				GSFRuleProperty res = FindRuleProperty(rp, hierarchy, expression);
				if (res != null)
				{
					return res;
				}
			}
		}
		
		return null;
	}

	public static String Verbose(GSFRuleProperty property)
	{
		return Verbose(property,0);
	}

	/// <summary>
	/// Recursive dump with one tab per level. A group header is printed at the parent's indent and
	/// its children one level deeper, so level 2 uses two tabs.
	/// </summary>
	private static String Verbose(GSFRuleProperty property, int level)
	{
		string res = string.Empty;
		string prefix = string.Empty;
		for (int i=0;i<level;i++)
		{
			prefix += "\t";
		}
		
		res += prefix+"Property.ID = "+property.ID+"\n";
		res += prefix+"Property.parentID = "+property.parentID+"\n";
		res += prefix+"Property.createTime = "+property.createTime+"\n";
		res += prefix+"Property.hierarchy = "+GetHierarchy(property.components)+"\n";
		res += prefix+"Property.parentHierarchy = "+GetHierarchy(property.parentComponents)+"\n";
		
		foreach (KeyValuePair<string, string> p in property.properties)
		{
			res += prefix+"Property.properties["+p.Key+"]="+p.Value+"\n";
		}
		
		foreach (KeyValuePair<string, List<GSFRuleProperty>> item in property.childrenGroup)
		{
			res += prefix+"Children group:"+item.Key+"\n";
			foreach (GSFRuleProperty rp in item.Value)
			{
				res += Verbose(rp,level+1);
			}
		}
		
		return res;
	}

	/// <summary>
	/// Joins the components with dots, so ["A", "B"] gives "A.B"; null or empty gives an empty
	/// string.
	/// </summary>
	public static string GetHierarchy(List<string> components)
	{
		string res = string.Empty;
		if (components == null)
		{
			return res;
		}
		
		for(int i=0;i<components.Count;i++)
		{
			res += components[i] + ((i == components.Count-1)? string.Empty : ".");
		}
		return res;
	}
	/// <summary>
	/// One asset reference taken from a rule tree: oid comes from parsing, and amount from the
	/// award's Count or the default 1. text and image are not set by this class.
	/// </summary>
	public class RuledAsset
	{
		public GSFOID oid;
		public string text;
		public Texture2D image;
		public int amount = 1;
	}

	/// <summary>
	/// Returns an empty list for a null node. It uses the Maps under the root, or the root itself
	/// when its path is AwardRuleMap; with neither, the result is empty.
	/// </summary>
	public static List<RuledAsset> GetAwards(GSFRuleProperty ruleProperty, GSFOID templateOid)
	{
		List<RuledAsset> ret = new List<RuledAsset>();
        List<GSFRuleProperty> maps = null;
		if (ruleProperty == null)
		{
			return ret;
		}

        // Skipping the root node, which is RuleSetWrapper
        // Skipping the unlock maps (for  now)
        if (ruleProperty.childrenGroup != null)
		    ruleProperty.childrenGroup.TryGetValue(CHILDRENGROUP_Maps, out maps); 
		if (maps == null)
		{
			// Couldn´t find Maps, so we will make Maps our root node
			maps = new List<GSFRuleProperty>();
			if (HIERARCHY_VALUE_AwardRuleMap == RulePropertyParser.GetHierarchy(ruleProperty.components))
			{
				maps.Add(ruleProperty);
			}
			else
			{
                Debugger.LogWarning("Missing AwardRuleMap section"+templateOid);
				return ret;
			}
		}

		foreach(GSFRuleProperty mapsRules in maps)
		{
			List<GSFRuleProperty> awardsSets;
			mapsRules.childrenGroup.TryGetValue(CHILDRENGROUP_AwardSets, out awardsSets);
			if (awardsSets == null)
			{
                Debugger.LogWarning("Missing AwardSets group: "+templateOid);
				continue;
			}

			foreach(GSFRuleProperty awardReulesSet in awardsSets)
			{
				List<GSFRuleProperty> awards;
				awardReulesSet.childrenGroup.TryGetValue(CHILDRENGROUP_Awards, out awards);
				if (awards == null)
				{
                    Debugger.LogWarning("Missing Awards group for: "+templateOid);
					continue;
				}

				foreach(GSFRuleProperty awardsReule in awards)
				{
					string oids;
					awardsReule.properties.TryGetValue(AWARD_PROPERTY_GameEventableTemplateIDs,out oids);
					if (string.IsNullOrEmpty(oids))
					{
						// Ignore empty awards (fast-pass)
						continue;
					}
					// Only a value wrapped in square brackets is read. The inside is split on
					// spaces and commas with empty pieces dropped, so "[1A, ff]" gives "1A" and
					// "ff".
					if (oids[0] == '[' && oids[oids.Length-1] == ']')
					{
						string[] array = oids.Substring(1,oids.Length-2).Split(new char[]{' ',','},StringSplitOptions.RemoveEmptyEntries);
                        string amountStr;
                        awardsReule.properties.TryGetValue(PROPERTY_Count, out amountStr);
                        int amount = 1;
                        // Count is required: a missing or non-integer Count skips the whole award,
                        // and every OID in the award gets the same amount.
                        if (string.IsNullOrEmpty(amountStr) || !Int32.TryParse(amountStr,out amount))
                        {
                            Debugger.LogWarning("Bad award amount for: "+templateOid);
                            continue;
                        }

						foreach (string s in array)
						{
							RuledAsset ra = new RuledAsset();
                            ra.amount = amount;
							long oid;
							// OIDs are parsed as hexadecimal, so "1A" becomes 26 and "ff" becomes
							// 255. The .NET hex style does not accept a "0x" prefix, and a bad
							// piece is logged and skipped on its own.
							if (string.IsNullOrEmpty(s) || !Int64.TryParse(s, NumberStyles.HexNumber, null, out oid))
							{
                                Debugger.LogWarning("Bad award oid "+s+" for: "+templateOid);
								continue;
							}
							ra.oid = new GSFOID(oid);
							ret.Add(ra);
						}
					}
					else
					{
                        Debugger.LogWarning("Missing award oid(s) for: "+templateOid);
						continue;
					}
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Unlike GetAwards, this needs a non-null node with a non-null childrenGroup. It walks Maps,
	/// RuleSets and Rules and reads the OIDS property; amount stays 1.
	/// </summary>
	public static List<RuledAsset> GetItems(GSFRuleProperty ruleProperty, GSFOID templateOid, bool collectedOnly = false)
	{
		List<RuledAsset> ret = new List<RuledAsset>();
		List<GSFRuleProperty> maps;
		ruleProperty.childrenGroup.TryGetValue(CHILDRENGROUP_Maps, out maps);
		if (maps == null)
		{
			// Couldn´t find Maps, so we will make Maps our root node
			maps = new List<GSFRuleProperty>();
			if (HIERARCHY_VALUE_AwardRuleMap == RulePropertyParser.GetHierarchy(ruleProperty.components))
			{
				maps.Add(ruleProperty);
			}
			else
			{
				Debugger.LogWarning("Missing AwardRuleMap section"+templateOid);
				return ret;
			}
		}

		foreach(GSFRuleProperty mapsRules in maps)
		{
			List<GSFRuleProperty> ruleSets;
			mapsRules.childrenGroup.TryGetValue(CHILDRENGROUP_RuleSets, out ruleSets);
			if (ruleSets == null)
			{
                Debugger.LogWarning("Missing RuleSets group: "+templateOid);
				continue;
			}

			foreach(GSFRuleProperty ruleSet in ruleSets)
			{
				List<GSFRuleProperty> rules;
				ruleSet.childrenGroup.TryGetValue(CHILDRENGROUP_Rules, out rules);
				if (rules == null)
				{
                    Debugger.LogWarning("Missing Rules group for collection "+templateOid);
					continue;
				}

				foreach(GSFRuleProperty rule in rules)
				{
					string oids;
					rule.properties.TryGetValue(RULE_PROPERTY_GameEventableTemplateIDs,out oids);
					if (string.IsNullOrEmpty(oids))
					{
						// Ignore empty rules (fast-pass)
						continue;
					}
					if (oids[0] == '[' && oids[oids.Length-1] == ']')
                    {
						string[] array = oids.Substring(1,oids.Length-2).Split(new char[]{' ',','},StringSplitOptions.RemoveEmptyEntries);

						foreach (string s in array)
						{
							RuledAsset ra = new RuledAsset();
							try{
								// Item OIDs are parsed as decimal, unlike the hex award OIDs, so
								// "12" gives 12, while "1A" throws and is logged in the catch.
								ra.oid = new GSFOID(long.Parse(s));								
								if (collectedOnly)
								{
									string attain;
									// Satisfied belongs to the rule, so all OIDs of one rule are
									// kept or dropped together; Boolean.TryParse accepts "true" in
									// any letter case.
									rule.properties.TryGetValue(RULE_PROPERTY_Satisfied,out attain);
									bool satisfied;
									if (!string.IsNullOrEmpty(attain) && Boolean.TryParse(attain, out satisfied) && satisfied == true)
									{
										ret.Add(ra);
									}
								}
								else
								{
									ret.Add(ra);
								}
							}
							catch{
								Debugger.LogWarning("Bad item oid "+s+" for: "+templateOid);
							}
						}
					}
					else
					{
						Debugger.LogWarning("Missing item oid(s) for collection "+templateOid);
						continue;
					}
				}
			}
		}

		return ret;
	}

    public delegate void PopulateImageCallback(int index, Texture2D texture);
    public delegate void PopulateJsonCallback(int index, TreeNode text);

	/// <summary>
	/// OIDs are requested in list order, and the list itself travels with the request so results
	/// can be matched back to it by position.
	/// </summary>
	public static void PopulateRuledAssets(List<RuledAsset> assets, PopulateImageCallback callbackForPictures, PopulateJsonCallback callbackForText, bool persistent)
	{
		List<GSFOID> oids = new List<GSFOID>();
		foreach (RuledAsset a in assets)
		{ 
			oids.Add(a.oid);
		}

		QuestManager.Instance.GetAssetsByOIDs(oids,AssetMapsDataHandler,null,callbackForPictures,callbackForText, assets, persistent);
	}

	private static void AssetMapsDataHandler(GSFSession session, GSFResponseMessage response, GSFRequestMessage request, params object[] viewContext )
	{
        // viewContext is read as the pictures callback, the text callback, the asset list and the
        // persistent flag; these positions must match what PopulateRuledAssets passes on.
        PopulateImageCallback callbackForPictures = (PopulateImageCallback)viewContext[0];
        PopulateJsonCallback callbackForText = (PopulateJsonCallback)viewContext[1];
		List<RuledAsset> ruledAssets = (List<RuledAsset>) viewContext[2];
		bool persistent = (bool)viewContext[3];
		GSFGetAssetsByOIDsSvc.GSFResponse res = (GSFGetAssetsByOIDsSvc.GSFResponse) response.Body;
		for (int j = 0; j < res.assets.Count; j++)
		{
			GSFAssetContainer asset = res.assets[j];
			int index;
			// Linear search for the first RuledAsset with an equal oid; index is its position in
			// the caller's list. When several entries share an oid, only the first gets the
			// downloads, and returned assets with no match are skipped.
			for(index = 0; index < ruledAssets.Count; index++)
			{
				RuledAsset ruledAsset = ruledAssets[index];
				if (ruledAsset.oid == asset.oid)
				{
					break;
				}
			}
			if (index == ruledAssets.Count)
			{
				continue;
			}
			int troopertex = -1;
			if (asset.assetMap.ContainsKey("Images"))
			{
				List<GSFAsset> assets = asset.assetMap["Images"];

				// Inventory and wheel icons are never chosen. The first other image is the
				// fallback, and any later one replaces it when its name ends with "profile.png" or
				// it is a tier1 Exterior Icon, so the last such image wins. For example, eligible
				// names a.png, x_profile.png, b.png select index 1.
				for(int i = 0; i < assets.Count; i++)
				{
					if(assets[i].groupName != "Inventory Icon" && 
						assets[i].groupName != "Wheel Icon")
					{		
						if( assets[i].resName.EndsWith( "profile.png") || 
							(assets[i].groupName == "Exterior Icon" && assets[i].resName.Contains("tier1") ) ||
							troopertex < 0 )
						{
							troopertex = i;
						}
					}
				}
				
				if (troopertex >= 0)
				{
					// The index is packed with the callback so ImageLoadedHandler can tell the
					// caller which list entry the texture is for.
					DownloadManager.LoadAsset(assets[troopertex],ImageLoadedHandler, typeof(Texture2D),new object[]{callbackForPictures,index}, persistent);
				}
			}
			if (troopertex < 0)
			{
                Debugger.LogWarning("USCollectionCompletionUI: Missing image for reward item "+asset.oid);
			}

			if (asset.assetMap.ContainsKey("Text"))
			{
				// Only the first Text asset is loaded, and always outside the persistent cache.
				GSFAsset textAsset = asset.assetMap["Text"][0];
				DownloadManager.LoadAsset(textAsset,TextLoadedHandler, typeof(TreeNode),new object[]{callbackForText,index},false /*never do this one to persistent cache*/);
			}
			else
			{
                Debugger.LogWarning("USCollectionCompletionUI: Missing JSON file for collection item "+asset.oid);
			}
		}
	}

	/// <summary>
	/// Unpacks the {callback, index} pair built in AssetMapsDataHandler and calls back only when a
	/// Texture2D arrived; otherwise it only logs a warning, so the caller gets no call for that
	/// index.
	/// </summary>
	private static void ImageLoadedHandler (string path, object obj, object param)
	{
		object[] outer = (object[])param;
        PopulateImageCallback callback = (PopulateImageCallback)outer[0];
		int index = (int)outer[1];
		if (obj != null && obj is Texture2D)
		{
			callback(index,(Texture2D)obj);
		}
		else
		{
            Debugger.LogWarning("USCollectionCompletionUI: Bad image for item " + index);
		}
	}

	/// <summary>
	/// Works like ImageLoadedHandler, but expects a TreeNode result.
	/// </summary>
	private static void TextLoadedHandler (string path, object obj, object param)
	{
		object[] outer = (object[])param;
        PopulateJsonCallback callback = (PopulateJsonCallback)outer[0];
		int index = (int)outer[1];
		if (obj != null && obj is TreeNode)
		{
			callback(index,obj as TreeNode);
		}
		else
		{
            Debugger.LogWarning("Bad JSON file for  item " + index);
		}
	}
}
